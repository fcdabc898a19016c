using System.Runtime.InteropServices;


namespace ORiN2.ManagedCAO
{
    ///<summary>
    ///拡張用オブジェクトを格納するコレクションです．
    ///CCaoCollectionクラスを継承しています．
    ///</summary>
    public class CCaoExtensions : CCaoCollection<CCaoExtension>
    {
        private interop.CAO.CaoExtensions _rawCaoExtensions;

        /// <summary>
        /// 初期化します．
        /// </summary>
        /// <param name="exts"></param>
        internal CCaoExtensions(interop.CAO.CaoExtensions exts)
        {
            this._rawCaoExtensions = exts;
        }

        /// <summary>
        /// 拡張用オブジェクトをコレクションに追加します．
        /// </summary>
        /// <param name="strName">拡張用オブジェクトの名前</param>
        /// <param name="strOption">オプション．CaoConst.csを参照．</param>
        /// <returns></returns>
        public CCaoExtension Add(string strName, string strOption)
        {
            // The COM add runs outside the lock; only the cache lookup and the insert are
            // serialized.
            var rawExt = _rawCaoExtensions.Add(strName, strOption);

            lock (this)
            {
                return GetOrAddWrapper(rawExt);
            }
        }

        /// <summary>
        /// Returns the cached wrapper; an item that exists in COM but was never added here is
        /// wrapped and cached.
        /// </summary>
        protected override CCaoExtension Get(object index)
        {
            interop.CAO.CaoExtension rawExt = _rawCaoExtensions.Item(index);
            if (rawExt == null)
            {
                return null;
            }
            return GetOrAddWrapper(rawExt);
        }

        /// <summary>
        /// Returns the cached wrapper for a raw extension, or wraps and caches it when there is none.
        /// </summary>
        private CCaoExtension GetOrAddWrapper(interop.CAO.CaoExtension rawExt)
        {
            var ext = GetSameComObjectInstance(rawExt);
            if (ext == null)
            {
                ext = new CCaoExtension(rawExt);
                Add(ext);
            }
            else
            {
                // A wrapper already exists for this object, so the extra reference just
                // obtained is dropped and the cached wrapper is returned.
                MarshalUtil.ReleaseComObject(rawExt);
            }

            return ext;
        }

        protected override void ReleaseUnmanagedObjects()
        {
            if (this._rawCaoExtensions != null)
            {
                MarshalUtil.ReleaseComObject(this._rawCaoExtensions);
            }
            this._rawCaoExtensions = null;
        }

        protected override void RemoveRawObject(string name)
        {
            _rawCaoExtensions.Remove(name);
        }

        protected override void ClearRawObject()
        {
            this._rawCaoExtensions.Clear();
        }
    }
}
