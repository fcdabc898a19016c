/*
 * A message that ends on the first Dispose or Release. Both raise the base class's RequestDispose
 * event without keeping any reference count.
 */
using System;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// メッセージオブジェクトです．
    /// </summary>
    /// <remarks>
    /// メッセージオブジェクトへのアクセスは，リセット命令が実行されているコントローラにのみ許可されています．
    /// </remarks>
    public class CCaoDisposableMessage : CCaoMessageBase, IDisposable
    {
        /// <summary>
        /// 初期化します．
        /// </summary>
        /// <param name="msg"></param>
        internal CCaoDisposableMessage(interop.CAO.CaoMessage msg)
            : base(msg)
        {
        }

        /// <summary>
        /// このメソッドから処理を呼び出し、リソースを解放してください
        /// </summary>
        public void Dispose()
        {
            OnRequestDispose();
        }

        public override Int64 Release()
        {
            this.Dispose();
            // Always returns zero, and every call raises RequestDispose again.
            return 0;
        }
    }
}
