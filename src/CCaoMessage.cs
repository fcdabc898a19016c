/*
 * A message with a manual reference count. AddRef and Release change the count atomically, and the
 * Release that brings it exactly to zero raises the base class's RequestDispose event. The parent
 * controller is only stored.
 */
using System;
using System.Threading;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// メッセージオブジェクトです．
    /// </summary>
    /// <remarks>
    /// メッセージオブジェクトへのアクセスは，リセット命令が実行されているコントローラにのみ許可されています．
    /// </remarks>
    public class CCaoMessage : CCaoMessageBase
    {
        /// <summary>
        /// 初期化します．
        /// </summary>
        /// <param name="rawCaoMsg"></param>
        internal CCaoMessage(interop.CAO.CaoMessage rawCaoMsg, CCaoController parent)
            : base(rawCaoMsg)
        {
            _parentCtrl = parent;
        }

        /// <summary>
        /// 参照カウントをインクリメントする。
        /// </summary>
        /// <returns></returns>
        public Int64 AddRef()
        {
            return Interlocked.Increment(ref _lockCount);
        }

        /// <summary>
        /// 参照カウントをデクリメントする。0になった場合、OnRequestDispose()を呼ぶ。
        /// </summary>
        /// <returns></returns>
        public override Int64 Release()
        {
            // The count starts at zero. AddRef, AddRef, Release, Release gives 1, 2, 1, 0 and
            // fires the event on the last call. A Release with no AddRef gives -1 and fires
            // nothing.
            Int64 nRef = Interlocked.Decrement(ref _lockCount);
            // Only an exact zero fires, so further Releases below zero do not fire the event
            // again.
            if (nRef == 0)
            {
                OnRequestDispose();
            }

            return nRef;
        }

        /// <summary>
        /// Changed only through Interlocked, so concurrent AddRef and Release calls never lose an
        /// update.
        /// </summary>
        private Int64 _lockCount;
        private CCaoController _parentCtrl;
    }
}
