/*
 * Mirrors a COM controllers collection with a cache of CCaoController wrappers. Adding a
 * controller creates it through COM from the name, provider, machine and option strings. Then,
 * under the collection lock, it returns the cached wrapper whose Index matches or wraps and caches
 * the new object. Lookups by index or name through the base indexers reach Get, which reads the
 * COM item only to find its cached wrapper.
 */
using System.Runtime.InteropServices;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// 接続しているコントローラの情報にアクセスするコレクションです．
    /// </summary>
    /// <remarks>
    /// CCaoWorkspaceオブジェクトに格納されているコントローラにアクセスする場合は,CCaoWorkspace.Controllersテーブルを利用します．
    /// </remarks>
    public class CCaoControllers : CCaoCollection<CCaoController>
    {
        private interop.CAO.CaoControllers _rawCaoControllers;

        /// <summary>
        /// 初期化します．
        /// </summary>
        /// <param name="ctrls"></param>
        internal CCaoControllers(interop.CAO.CaoControllers ctrls)
        {
            _rawCaoControllers = ctrls;
        }

        /// <summary>
        /// コレクションにコントローラを登録します．
        /// </summary>
        /// <param name="strName">コントローラの名前</param>
        /// <param name="strProvider">プロバイダの名前</param>
        /// <param name="strMachine">フレームワークマネージャ名</param>
        /// <param name="strOption">オプション．CaoConst.csを参照．</param>
        /// <returns>生成に成功するとCCaoControllerインスタンスを返す</returns>
        public CCaoController Add(string strName, string strProvider, string strMachine, string strOption)
        {
            // strMachine and strOption go to COM unchanged; the short form of
            // CCaoWorkspace.AddController passes empty strings for both.
            var rawCtrl = _rawCaoControllers.Add(strName, strProvider, strMachine, strOption);

            lock (this)
            {
                // Two adds whose COM objects report the same Index give back the same wrapper, so
                // callers share one instance.
                var ctrl = GetSameComObjectInstance(rawCtrl);
                if (ctrl == null)
                {
                    ctrl = new CCaoController(rawCtrl);
                    Add(ctrl);
                }
                else
                {
                    // The extra raw reference is released, since the cached wrapper keeps its own.
                    MarshalUtil.ReleaseComObject(rawCtrl);
                }

                return ctrl;
            }
        }

        protected override CCaoController Get(object index)
        {
            var rawCtrl = _rawCaoControllers.Item(index);
            if (rawCtrl == null)
            {
                return null;
            }

            var ctrl = GetSameComObjectInstance(rawCtrl);
            // Released right after its Index is read. The caller gets the cached wrapper or null,
            // never a newly created one.
            MarshalUtil.ReleaseComObject(rawCtrl);

            return ctrl;
        }

        protected override void ReleaseUnmanagedObjects()
        {
            if (this._rawCaoControllers != null)
            {
                MarshalUtil.ReleaseComObject(this._rawCaoControllers);
            }
            this._rawCaoControllers = null;
        }

        protected override void RemoveRawObject(string name)
        {
            _rawCaoControllers.Remove(name);
        }

        protected override void ClearRawObject()
        {
            // Invoked by the base Clear after every cached controller wrapper has been released.
            this._rawCaoControllers.Clear();
        }
    }
}
