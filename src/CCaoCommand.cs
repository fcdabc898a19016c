/*
 * Wraps one CAO command COM object, and every property and method reads or writes straight through
 * to it. Object-valued settings (Parameters, Tag, ID) pass through CaoUtility.ConvertDecimalToCy
 * before they reach COM. There are no managed children, so release only hands the COM reference to
 * MarshalUtil.ReleaseComObject and clears the field. The commands collection creates these
 * wrappers and reuses a cached one when COM returns an object with the same Index.
 */
using System;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// ヘルプコマンドのラッパークラスです．
    /// CCaoObjectクラスを継承しています．
    /// このクラスのインスタンスは，CAOによりORiN側で定義されたヘルプコマンドにアクセスする際に使用します．
    /// </summary>
    public class CCaoCommand : CCaoObject
    {
        /// <summary>
        /// The wrapped COM object; null after release, after which any member that reads it throws
        /// NullReferenceException.
        /// </summary>
        private interop.CAO.CaoCommand _rawCaoCommand;

        /// <summary>
        /// 初期化します．
        /// </summary>
        /// <param name="cmd"></param>
        internal CCaoCommand(interop.CAO.CaoCommand cmd)
        {
            // Takes ownership of cmd: this wrapper releases the reference when it is released, so
            // the caller must not release it separately.
            _rawCaoCommand = cmd;
        }

        #region プロパティ

        /// <summary>
        /// ヘルプコマンドの属性を取得します．
        /// </summary>
        public int Attribute { get { return _rawCaoCommand.Attribute; } }

        /// <summary>
        /// ヘルプコマンドのヘルプを取得します．
        /// </summary>
        public string Help { get { return _rawCaoCommand.Help; } }

        /// <summary>
        /// サービスインデックスを取得します．
        /// </summary>
        public override int Index { get { return _rawCaoCommand.Index; } }

        /// <summary>
        /// ヘルプコマンドの名前を取得します．
        /// </summary>
        public override string Name { get { return _rawCaoCommand.Name; } }

        /// <summary>
        /// ヘルプコマンドの引数を取得します．
        /// </summary>
        public object Parameters { get { return _rawCaoCommand.Parameters; } set { _rawCaoCommand.Parameters = CaoUtility.ConvertDecimalToCy(value); } }

        /// <summary>
        /// ヘルプコマンドの戻り値を取得します．
        /// </summary>
        public object Result { get { return _rawCaoCommand.Result; } }

        /// <summary>
        /// ヘルプコマンドの状態を取得します．
        /// </summary>
        /// <remarks>この値は，CmdStateの状態を示します．</remarks>
        public int State { get { return _rawCaoCommand.State; } }

        /// <summary>
        /// ユーザー情報を関連付けることができます．
        /// </summary>
        public object Tag { get { return _rawCaoCommand.Tag; } set { _rawCaoCommand.Tag = CaoUtility.ConvertDecimalToCy(value); } }

        /// <summary>
        /// ヘルプコマンドのタイムアウト時間を取得/設定します．
        /// </summary>
        public int Timeout { get { return _rawCaoCommand.Timeout; } set { _rawCaoCommand.Timeout = value; } }

        /// <summary>
        /// ユーザーが定義することができるIDを取得します．
        /// </summary>
        public object ID { get { return _rawCaoCommand.ID; } set { _rawCaoCommand.ID = CaoUtility.ConvertDecimalToCy(value); } }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// CAOで実行指令をしているコマンドの実行を中止します．
        /// </summary>
        /// <remarks>
        /// このメソッドは，ORiN側で定義していないヘルプコマンドの中止命令を実行した際，ExceptionやORiN側での実行中止が行われません．
        /// </remarks>
        public void Cancel()
        {
            _rawCaoCommand.Cancel();
        }

        /// <summary>
        /// 指定した実行モードでヘルプコマンドに実行指令をします．
        /// </summary>
        /// <param name="lMode">実行モード</param>
        /// <remarks>
        /// このメソッドを実行する前に，プロパティのParametersに値を設定しておく必要がありますので注意してください．
        /// 実行結果はresultプロパティで参照してください．
        /// </remarks>
        public void Execute(int lMode)
        {
            // lMode is forwarded unchanged; this wrapper adds no validation and does not wait for
            // the command to finish.
            _rawCaoCommand.Execute(lMode);
        }

        /// <summary>
        /// Dispose()およびファイナライザからそれぞれ共通して呼び出されます．
        /// Disposeメソッド呼び出し時にマネージオブジェクトを明示的に破棄したい際に使用してください．
        /// </summary>
        protected override void ReleaseManagedObjects()
        {
        }

        /// <summary>
        /// The null check together with clearing the field means a second call never releases the
        /// same reference twice.
        /// </summary>
        protected override void ReleaseUnmanagedObjects()
        {
            if (this._rawCaoCommand != null)
            {
                MarshalUtil.ReleaseComObject(this._rawCaoCommand);
            }
            this._rawCaoCommand = null;
        }

        #endregion メソッド
    }
}
