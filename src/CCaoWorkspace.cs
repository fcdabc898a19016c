/*
 * Wraps a CAO workspace COM object and owns the controllers collection built from it; controllers
 * are added and cached through that collection. Name, Index and provider names read through to
 * COM, and Execute passes its argument through CaoUtility.ConvertDecimalToCy first. On explicit
 * release the controllers collection is released before the workspace's own COM reference.
 * Releasing it also releases the controller wrappers it cached.
 */
using System;



namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// ワークスペースのラッパークラスです．
    /// </summary>
    /// <remarks>
    /// このクラスのインスタンスは，CAOエンジンオブジェクトをCreateInstance()することで生成することができます．
    /// 一つのCAOエンジン上には複数のワークスペースを生成し，
    /// ヘルプコマンドやイベントなどの実行権限を持たせることでユーザに排他制御を提供します．
    /// </remarks>
    public class CCaoWorkspace : CCaoObject
    {
        private interop.CAO.CaoWorkspace _rawCaoWorkspace;
        private CCaoControllers _controllers;

        /// <summary>
        /// 初期化します．
        /// </summary>
        /// <param name="rawCaoWs"></param>
        internal CCaoWorkspace(interop.CAO.CaoWorkspace rawCaoWs)
        {
            _rawCaoWorkspace = rawCaoWs;
            // Reads rawCaoWs.Controllers once, so Controllers returns the same collection and
            // cache for the life of this wrapper.
            _controllers = new CCaoControllers(rawCaoWs.Controllers);
        }


        /// <summary>
        /// 接続しているコントローラを格納したコレクションを取得します．
        /// </summary>
        public CCaoControllers Controllers { get { return _controllers; } }

        /// <summary>
        /// ワークスペースのインデックス
        /// </summary>
        public override int Index { get { return _rawCaoWorkspace.Index; } }

        /// <summary>
        /// Read live from COM, so it throws NullReferenceException once the workspace has been
        /// released.
        /// </summary>
        public override string Name { get { return _rawCaoWorkspace.Name; } }

        /// <summary>
        /// 指定したワークスペースに許可されているすべてのプロバイダの名前を取得します．
        /// </summary>
        /// <param name="bstrOption">オプション．CaoConst.csを参照．</param>
        /// <returns></returns>
        public string[] GetProviderNames(string bstrOption)
        {
            // The COM result is normalized by GetStringArray: null stays null and a single value
            // becomes a one-element array.
            return GetStringArray(_rawCaoWorkspace.get_ProviderNames(bstrOption));
        }

        /// <summary>
        /// コントローラ情報をコレクションに追加します．
        /// </summary>
        /// <param name="strName">コントローラ名</param>
        /// <param name="strProvider">プロバイダ名</param>
        /// <returns>追加されたコントローラ情報が格納されているコレクション</returns>
        public CCaoController AddController(string strName, string strProvider)
        {
            // Short form: COM receives empty strings for both the machine and the option.
            return AddController(strName, strProvider, "", "");
        }

        /// <summary>
        /// コントローラ情報をコレクションに追加します．
        /// </summary>
        /// <param name="strName">コントローラ名</param>
        /// <param name="strProvider">プロバイダ名</param>
        /// <param name="strMachine">フレームワークマネージャ名</param>
        /// <param name="strOption">オプション．CaoConst.csを参照．</param>
        /// <returns>追加されたコントローラ情報が格納されているコレクション</returns>
        public CCaoController AddController(string strName, string strProvider, string strMachine, string strOption)
        {
            // Goes through the cached collection, so repeated adds that resolve to the same COM
            // Index return one shared wrapper.
            return _controllers.Add(strName, strProvider, strMachine, strOption);
        }

        /// <summary>
        /// ヘルプコマンドを実行します．プロバイダを指定する場合に使用します．
        /// </summary>
        /// <param name="strCommandName">ヘルプ等で定義した，ヘルプコマンド名</param>
        /// <param name="objParam">引数（ヘルプで定義した形式で指定）</param>
        /// <returns>戻り値（ヘルプで定義した形式で戻る）</returns>
        public object Execute(string strCommandName, object objParam)
        {
            return _rawCaoWorkspace.Execute(strCommandName, CaoUtility.ConvertDecimalToCy(objParam));
        }

        protected override void ReleaseManagedObjects()
        {
            // Releasing the collection clears it, which releases each cached controller wrapper
            // before the collection's own COM reference.
            if (_controllers != null) { _controllers.ReleaseComObject(); }
            _controllers = null;
        }

        protected override void ReleaseUnmanagedObjects()
        {
            if (this._rawCaoWorkspace != null)
            {
                MarshalUtil.ReleaseComObject(this._rawCaoWorkspace);
            }
            this._rawCaoWorkspace = null;
        }
    }
}
