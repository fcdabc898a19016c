/*
 * Wraps one CAO extension COM object together with a CCaoVariables collection built from its
 * Variables at construction. Scalar properties and Execute go straight to COM, and object values
 * pass through CaoUtility.ConvertDecimalToCy. AddVariable and Variables go through the owned
 * collection instead. Explicit release frees the variables collection first; the extension's own
 * COM reference is released on both the explicit and the finalizer paths.
 */
using System;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// 拡張用オブジェクトのラッパークラスです．CCaoObjectクラスを継承しています．
    /// </summary>
    /// <remarks>
    /// CCaoExtensionオブジェクトをCCaoTaskオブジェクト，
    /// CCaoControllerオブジェクト，
    /// CCaoWorkspaceオブジェクト，
    /// CCaoEngineオブジェクトに登録することで，ユーザは自由なソフトウェアを追加できます．
    /// このクラスのインスタンスは，CAOでORiN側に拡張用オブジェクトを登録する際に使用します．
    /// </remarks>
    public class CCaoExtension : CCaoObject
    {

        /// <summary> 
        /// 初期化します．
        /// </summary>
        /// <param name="ext"></param>
        internal CCaoExtension(interop.CAO.CaoExtension ext)
        {
            _rawCaoExtension = ext;

            // Created eagerly, so Variables returns the same collection object for the life of
            // this wrapper until it is released.
            _variables = new CCaoVariables(ext.Variables);
        }

        #region プロパティ

        /// <summary>
        /// 拡張用オブジェクトの属性を取得します．
        /// </summary>
        public int Attribute { get { return _rawCaoExtension.Attribute; } }

        /// <summary>
        /// 拡張用オブジェクトのヘルプを取得します．
        /// </summary>
        public string Help { get { return _rawCaoExtension.Help; } }

        /// <summary>
        /// 拡張用オブジェクトの作業領域であるコンテナの中で，自身の添字を取得します．
        /// </summary>
        public override int Index { get { return _rawCaoExtension.Index; } }

        /// <summary>
        /// 拡張用オブジェクトの名前を取得します．
        /// </summary>
        public override string Name { get { return _rawCaoExtension.Name; } }

        /// <summary>
        /// ユーザー情報を関連付けることができます．
        /// </summary>
        public object Tag { get { return _rawCaoExtension.Tag; } set { _rawCaoExtension.Tag = CaoUtility.ConvertDecimalToCy(value); } }

        /// <summary>
        /// 拡張用オブジェクト中のすべての変数名を取得します．
        /// </summary>
        /// <param name="bstrOption">オプション．CaoConst.csを参照</param>
        /// <returns></returns>
        public string[] GetVariableNames(string bstrOption)
        {
            // Normalizes the COM result: null stays null, a string array is returned as is, any
            // other array is converted element by element, and a single value becomes a
            // one-element array.
            return GetStringArray(_rawCaoExtension.get_VariableNames(bstrOption));
        }

        /// <summary>
        /// 拡張用オブジェクト中のすべての変数を格納するコレクションを取得します．
        /// </summary>
        public CCaoVariables Variables { get { return _variables; } }

        /// <summary>
        /// ユーザーが定義することのできるIDを取得します．
        /// </summary>
        public object ID { get { return _rawCaoExtension.ID; } set { _rawCaoExtension.ID = CaoUtility.ConvertDecimalToCy(value); } }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// 拡張オブジェクトに変数を追加します．
        /// </summary>
        /// <param name="bstrName">変数名</param>
        /// <param name="bstrOption">オプション</param>
        /// <returns>変数のラッパーをCCaoVariableとして返す</returns>
        public CCaoVariable AddVariable(string bstrName, string bstrOption)
        {
            // Delegates to the owned variables collection instead of calling COM directly.
            return _variables.Add(bstrName, bstrOption);
        }

        /// <summary>
        /// ヘルプで定義した引数を指定してCAO上のコマンドを実行します．
        /// </summary>
        /// <param name="strCommandName">実行するコマンドの名前</param>
        /// <param name="objParam">引数</param>
        /// <returns>戻り値(ヘルプで定義した形式で戻る)</returns>
        public object Execute(string strCommandName, object objParam)
        {
            // The argument is converted before the call; the return value comes back from COM
            // unchanged.
            return _rawCaoExtension.Execute(strCommandName, CaoUtility.ConvertDecimalToCy(objParam));
        }

        protected override void ReleaseManagedObjects()
        {
            // Runs only on explicit release; afterwards Variables returns null.
            if (_variables != null) { _variables.ReleaseComObject(); }
            _variables = null;
        }

        protected override void ReleaseUnmanagedObjects()
        {
            if (this._rawCaoExtension != null)
            {
                MarshalUtil.ReleaseComObject(this._rawCaoExtension);
            }
            this._rawCaoExtension = null;
        }

        private interop.CAO.CaoExtension _rawCaoExtension;
        private CCaoVariables _variables;

        #endregion
    }
}
