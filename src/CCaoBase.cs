/*
 * Gives the CAO wrappers one dispose path: ReleaseComObject and the finalizer both call Dispose,
 * which runs the subclass's managed cleanup only on the explicit path and its unmanaged cleanup on
 * both, once per instance. A static helper turns any value into a string array.
 */
using System.Collections.Generic;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// CAOオブジェクトのベースクラスです．
    /// </summary>
    public abstract class CCaoBase
    {
        private bool _disposed;

        /// <summary>
        /// Disposeメソッドを呼び出し，管理リソースを解放させます．
        /// </summary>
        internal void ReleaseComObject()
        {
            Dispose(true);
            // Explicit release has already freed everything, so the finalizer is not needed.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 整理処理を実行する。
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    ReleaseManagedObjects();
                }
                // Runs on both paths; from the finalizer, other managed objects may already have
                // been collected, so only this step runs there.
                ReleaseUnmanagedObjects();
                _disposed = true;
            }
        }

        /// <summary>
        /// ファイナライザー
        /// </summary>
        ~CCaoBase()
        {
            Dispose(false);
        }

        protected abstract void ReleaseManagedObjects();

        /// <summary>
        /// リソースを解放します．
        /// </summary>
        protected abstract void ReleaseUnmanagedObjects();

        /// <summary>
        /// Null gives null. Any array gives one string per element, in enumeration order, via
        /// Convert.ToString, so an int array {1, 2} becomes {"1", "2"}. Any other value becomes a
        /// one-element array.
        /// </summary>
        public static string[] ToStringArray(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            else if (obj is System.Array)
            {
                List<string> strings = new List<string>();
                System.Array items = (System.Array)obj;
                foreach (var item in items)
                {
                    strings.Add(System.Convert.ToString(item));
                }
                return strings.ToArray();
            }
            else
            {
                return new string[] { System.Convert.ToString(obj) };
            }
        }
    }
}
