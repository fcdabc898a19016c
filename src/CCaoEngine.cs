/*
 * Wraps the CAO engine COM object as a designer-visible component whose COM state is created
 * lazily. Each public property and method first calls Initialize, which builds the engine, its
 * status wrapper and its workspaces collection, retrying on failure. Disposal releases the status
 * and workspaces wrappers on the explicit path and the raw engine on both paths, guarded by a
 * flag. Component's own Dispose runs afterwards.
 */
using System;
using System.Diagnostics;

using System.ComponentModel;

using System.Threading;
using System.Runtime.InteropServices;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// CAOエンジンのラッパークラスです．
    /// </summary>
    /// <remarks>
    /// このクラスのインスタンスは，
    /// コントローラの操作を行う際に最初に生成する必要があります．
    /// </remarks>
    [DesignTimeVisible(true)]
    public sealed class CCaoEngine : Component
    {
        public CCaoEngine(IContainer container)
            : this()
        {
            // Once added to a container, this engine is disposed when the container is.
            if (container != null) container.Add(this);
        }
        public CCaoEngine()
        {
        }

        /// <summary>
        /// Component's Dispose() and its finalizer both arrive here, with disposing true and false
        /// respectively.
        /// </summary>
        protected override sealed void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // The wrappers are released only on explicit disposal; the raw engine below is
                    // released on both paths.
                    DisposeManagedObjects();
                }
                DisposeUnmanagedObjects();
                _disposed = true;
            }

            // Runs on every call, including repeats, after this class's own cleanup.
            base.Dispose(disposing);
        }

        #region プロパティ

        /// <summary>
        /// エンジンのステータスを取得します．
        /// </summary>
        [Browsable(false)]
        public CCaoEngineStatus EngineStatus { get { Initialize(); return _engineStatus; } }

        /// <summary>
        /// ワークスペースを格納するコレクションを取得します．
        /// </summary>
        [Browsable(false)]
        public CCaoWorkspaces Workspaces { get { Initialize(); return _workspaces; } }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// ワークスペースを追加します．
        /// </summary>
        /// <param name="strName">ワークスペースの名前</param>
        /// <param name="strOption">オプション</param>
        /// <returns>追加されたワークスペースのラッパーをCCaoWorkspaceとして返す</returns>
        [Browsable(false)]
        public CCaoWorkspace AddWorkspace(string strName, string strOption)
        {
            Initialize();

            return _workspaces.Add(strName, strOption);
        }

        /// <summary>
        /// ヘルプで定義した引数を指定してCAO上のコマンドを実行します．
        /// </summary>
        /// <param name="strCmd">実行するコマンドの名前</param>
        /// <param name="objParam">引数(ヘルプで定義した形式で指定)</param>
        /// <returns>戻り値(ヘルプで定義した形式で戻る)</returns>
        public object Execute(string strCmd, object objParam)
        {
            Initialize();

            // Because Initialize runs first, the first call can spend about 300 ms in retry sleeps
            // or throw the last creation error.
            return _rawCaoEngine.Execute(strCmd, objParam);
        }

        #endregion メソッド

        #region implement

        private bool _disposed = false;
        /// <summary>
        /// Guards Initialize so that the three COM-backed fields below are created only once.
        /// </summary>
        private bool _initialized = false;
        private interop.CAO.CaoEngine _rawCaoEngine = null;
        private CCaoEngineStatus _engineStatus = null;
        private CCaoWorkspaces _workspaces = null;

        /// <summary>
        /// Makes at most four attempts. After each failure it logs the exception and releases
        /// whatever that attempt created. After the first three failures it sleeps 100 ms and tries
        /// again; the fourth failure rethrows. Example: three failures followed by a success cost
        /// about 300 ms of sleep.
        /// </summary>
        private void Initialize()
        {
            if (_initialized == true) { return; }

            int retryCount = 0;
            while (true)
            {
                try
                {
                    _rawCaoEngine = new interop.CAO.CaoEngineClass();
                    _engineStatus = new CCaoEngineStatus(_rawCaoEngine.EngineStatus);
                    _workspaces = new CCaoWorkspaces(_rawCaoEngine.Workspaces);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                    // Tear-down runs newest first, so the wrappers give up their references before
                    // the engine they came from is released.
                    if (_workspaces != null)
                    {
                        _workspaces.ReleaseComObject();
                        _workspaces = null;
                    }
                    if (_engineStatus != null)
                    {
                        _engineStatus.ReleaseComObject();
                        _engineStatus = null;
                    }
                    if (_rawCaoEngine != null)
                    {
                        MarshalUtil.ReleaseComObject(_rawCaoEngine);
                        _rawCaoEngine = null;
                    }
                    if (retryCount < 3)
                    {
                        ++retryCount;
                        Thread.Sleep(100);
                    }
                    else
                        throw;
                    // Reached only after a sleep, because the other branch rethrows.
                    continue;
                }
                // Set only after success, so a call after a failed creation tries again.
                _initialized = true;
                break;
            }
        }

        private void DisposeManagedObjects()
        {
            if (_workspaces != null)
            {
                _workspaces.ReleaseComObject();
            }
            // The fields are cleared even when they were already null, so a second call finds
            // nothing to release.
            _workspaces = null;
            if (_engineStatus != null)
            {
                _engineStatus.ReleaseComObject();
            }
            _engineStatus = null;
        }

        private void DisposeUnmanagedObjects()
        {
            if (this._rawCaoEngine != null)
            {
                MarshalUtil.ReleaseComObject(this._rawCaoEngine);
            }
            this._rawCaoEngine = null;
        }
        #endregion implement
    }
}
