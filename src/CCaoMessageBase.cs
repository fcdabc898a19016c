/*
 * Holds a CAO message COM object and exposes its fields and its Clear and Reply calls directly.
 * Lifetime policy is left to subclasses through the abstract Release. A subclass signals the end
 * of a message by calling OnRequestDispose, which raises the internal RequestDispose event, and
 * the subscriber decides what follows. This class releases the COM reference only when the
 * CCaoBase dispose path runs.
 */
using System;
using System.Runtime.CompilerServices;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// メッセージオブジェクトの基底クラスです．
    /// </summary>
    /// <remarks>
    /// メッセージオブジェクトへのアクセスは，リセット命令が実行されているコントローラにのみ許可されています．
    /// </remarks>
    public abstract class CCaoMessageBase : CCaoBase
    {
        private interop.CAO.CaoMessage _rawCaoMessage;

        /// <summary>
        /// 初期化します．
        /// </summary>
        /// <param name="rawCaoMsg"></param>
        internal CCaoMessageBase(interop.CAO.CaoMessage rawCaoMsg)
        {
            _rawCaoMessage = rawCaoMsg;
        }

        /// <summary>
        /// メッセージの登録日時を取得します．
        /// </summary>
        public object DateTime { get { return _rawCaoMessage.DateTime; } }

        /// <summary>
        /// メッセージの解説を取得します．
        /// </summary>
        public string Description { get { return _rawCaoMessage.Description; } }

        /// <summary>
        /// メッセージの送信先を取得します．
        /// </summary>
        public string Destination { get { return _rawCaoMessage.Destination; } }

        /// <summary>
        /// メッセージの番号を取得します．
        /// </summary>
        public int Number { get { return _rawCaoMessage.Number; } }

        /// <summary>
        /// メッセージの通し番号を取得します．
        /// </summary>
        public int SerialNumber { get { return _rawCaoMessage.SerialNumber; } }

        /// <summary>
        /// メッセージの送信元を取得します．
        /// </summary>
        public string Source { get { return _rawCaoMessage.Source; } }

        /// <summary>
        /// メッセージの値を取得します．
        /// </summary>
        public object Value { get { return _rawCaoMessage.Value; } }

        #region メソッド

        /// <summary>
        /// 全パラメタのサイズを削除する．
        /// </summary>
        public void Clear()
        {
            _rawCaoMessage.Clear();
        }

        /// <summary>
        /// メッセージに対して応答を書きます．
        /// </summary>
        /// <param name="data">応答データ</param>
        public void Reply(object data)
        {
            // Reply data passes through CaoUtility.ConvertDecimalToCy before it reaches COM, as
            // the other object values sent to CAO do.
            _rawCaoMessage.Reply(CaoUtility.ConvertDecimalToCy(data));
        }

        /// <summary>
        /// Dispose()およびファイナライザからそれぞれ共通して呼び出されます．
        /// Disposeメソッド呼び出し時にマネージオブジェクトを明示的に破棄したい際に使用してください．
        /// </summary>
        protected override void ReleaseManagedObjects()
        {
        }

        #endregion メソッド
        /// <summary>
        /// Subclasses decide what Release returns and when it asks for disposal: a counter in
        /// CCaoMessage, and always 0 in CCaoDisposableMessage.
        /// </summary>
        public abstract System.Int64 Release();

        /// <summary>
        /// 低水準の参照解放処理を実行する。
        /// </summary>
        protected override void ReleaseUnmanagedObjects()
        {
            if (this._rawCaoMessage != null)
            {
                // Runs on both the explicit and the finalizer paths, not when Release or
                // RequestDispose fires.
                MarshalUtil.ReleaseComObject(this._rawCaoMessage);
            }
            this._rawCaoMessage = null;
        }

        /// <summary>
        /// Backing delegate for RequestDispose. The Synchronized add and remove accessors lock on
        /// this instance while they combine delegates.
        /// </summary>
        private EventHandler _requestDispose;

        internal event EventHandler RequestDispose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._requestDispose += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._requestDispose -= value;
            }
        }

        protected virtual void OnRequestDispose()
        {
            // Copied to a local first, so a handler removed on another thread after the null check
            // cannot lead to a call on null.
            EventHandler handler = _requestDispose;
            if (handler != null)
            {
                // Handlers run synchronously on the thread that called Release or Dispose.
                handler(this, new EventArgs());
            }
        }

    }
}
