/*
 * Wraps a single CAO task COM object together with the variables collection created from it.
 * Start, Stop, Delete and Execute are forwarded to COM; Execute's argument, and the Tag and ID
 * setters' values, pass through CaoUtility.ConvertDecimalToCy first. Property reads go straight
 * through. Variables are added and reached through the owned CCaoVariables instance. On explicit
 * release that collection is released before the task's own COM reference.
 */
using System;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// タスクのラッパークラスです．
    /// </summary>
    /// <remarks>
    /// このクラスのインスタンスは，CAOによりORiNのタスクを操作する際に使用します．
    /// </remarks>
    public class CCaoTask : CCaoObject
    {
        private interop.CAO.CaoTask _rawCaoTask;
        private CCaoVariables _variables;

        /// <summary>
        /// 初期化します．
        /// </summary>
        /// <param name="tsk"></param>
        internal CCaoTask(interop.CAO.CaoTask tsk)
        {
            _rawCaoTask = tsk;
            // Reads tsk.Variables once here, so a null tsk throws during construction before any
            // wrapper exists.
            _variables = new CCaoVariables(tsk.Variables);
        }

        /// <summary>
        /// タスクの属性を取得します．
        /// </summary>
        /// <remarks>
        /// タスクの属性とは，タスクの基本属性(CAO_ATTR_XXX_XXX)をMMCOによって拡張した属性のことです．
        /// すべての属性については，「CAO.h」ファイルで確認することができます．
        /// </remarks>
        public int Attribute { get { return _rawCaoTask.Attribute; } }

        /// <summary>
        /// 実行ファイルのフルパスを取得します．
        /// </summary>
        public string FileName { get { return _rawCaoTask.FileName; } }

        /// <summary>
        /// タスクのヘルプを取得します．
        /// </summary>
        public string Help { get { return _rawCaoTask.Help; } }

        /// <summary>
        /// タスクの作業領域であるワークスペースの中で，自身の添字を取得します．
        /// </summary>
        public override int Index { get { return _rawCaoTask.Index; } }

        /// <summary>
        /// タスクの名前を取得します．
        /// </summary>
        public override string Name { get { return _rawCaoTask.Name; } }

        /// <summary>
        /// ユーザー情報を関連付けることができます．
        /// </summary>
        public object Tag { get { return _rawCaoTask.Tag; } set { _rawCaoTask.Tag = CaoUtility.ConvertDecimalToCy(value); } }

        /// <summary>
        /// タスク中のすべての変数名を取得する．
        /// </summary>
        /// <param name="bstrOption">オプション</param>
        /// <returns></returns>
        public string[] GetVariableNames(string bstrOption)
        {
            // Returns null when COM returns null, and a one-element array when it returns a single
            // value.
            return GetStringArray(_rawCaoTask.get_VariableNames(bstrOption));
        }

        /// <summary>
        /// タスク中のすべての変数．
        /// </summary>
        public CCaoVariables Variables { get { return _variables; } }

        /// <summary>
        /// ユーザーが定義することができるIDを取得します．
        /// </summary>
        public object ID { get { return _rawCaoTask.ID; } set { _rawCaoTask.ID = CaoUtility.ConvertDecimalToCy(value); } }

        /// <summary>
        /// タスクに変数を追加します．
        /// </summary>
        /// <param name="strName">変数名</param>
        /// <param name="strOption">オプション</param>
        /// <returns>変数のラッパーをCCaoVariableとして返す</returns>
        public CCaoVariable AddVariable(string strName, string strOption)
        {
            // Goes through the owned collection, not directly to COM, so it throws once the task
            // has been explicitly released.
            return _variables.Add(strName, strOption);
        }

        /// <summary>
        /// タスクコマンドライン設定で指定したタスクファイルを終了させます
        /// </summary>
        /// <param name="strOption">SelfDelete,ExistError,Forceが指定可能．「;」でつないで複数指定可能</param>
        public void Delete(string strOption)
        {
            // strOption goes to COM verbatim; several options joined with ";" are just one string
            // to this code.
            _rawCaoTask.Delete(strOption);
        }

        /// <summary>
        /// 指定したヘルプコマンドを実行します．
        /// </summary>
        /// <param name="strCommandName">ヘルプ等で定義した，ヘルプコマンド名</param>
        /// <param name="objParam">引数（ヘルプで定義した形式で指定）</param>
        /// <returns>戻り値（ヘルプで定義した形式で戻る）</returns>
        public object Execute(string strCommandName, object objParam)
        {
            return _rawCaoTask.Execute(strCommandName, CaoUtility.ConvertDecimalToCy(objParam));
        }

        /// <summary>
        /// コントローラ側に，タスクを起動するよう命令します
        /// </summary>
        /// <param name="lMode">タスクの起動モード(CAO_START_XXX_XXX)</param>
        /// <param name="strOption">起動時のオプション(ヘルプ等で定義)</param>
        public void Start(int lMode, string strOption)
        {
            // lMode and strOption are forwarded without checks, and a COM failure surfaces to the
            // caller as an exception.
            _rawCaoTask.Start(lMode, strOption);
        }

        /// <summary>
        /// 指定したタスクに対し終了命令を行います．
        /// </summary>
        /// <param name="lMode">停止モード(CAO_STOP_XXX)</param>
        /// <param name="strOption">停止時のオプション(ヘルプ等で定義)</param>
        public void Stop(int lMode, string strOption)
        {
            // Like Start, forwards both arguments untouched.
            _rawCaoTask.Stop(lMode, strOption);
        }

        /// <summary>
        /// 低水準の参照解放処理を実行する。継承側はこのメソッドに重ねて解放を実装すること
        /// </summary>
        protected override void ReleaseManagedObjects()
        {
            // Runs only on explicit release; afterwards Variables returns null.
            if (_variables != null) { _variables.ReleaseComObject(); }
            _variables = null;
        }

        protected override void ReleaseUnmanagedObjects()
        {
            if (this._rawCaoTask != null)
            {
                MarshalUtil.ReleaseComObject(this._rawCaoTask);
            }
            // Runs on both release paths, so later reads of task properties throw
            // NullReferenceException.
            this._rawCaoTask = null;
        }
    }
}
