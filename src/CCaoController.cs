/*
 * Wraps a raw CAO controller COM object: it forwards scalar properties, name lists and Execute to
 * it, and exposes six wrapper collections (variables, robots, files, tasks, extensions, commands)
 * that are built once in the constructor. Message wrappers, whether raised through the internal
 * message event or fetched by GetMessage, go into a weak-reference list guarded by _syncRoot. Each
 * tracked message subscribes message_RequestDispose, which releases its COM object and drops it
 * from the list. ReleaseManagedObjects frees the collections, releases any still-alive messages
 * and detaches handlers, then nulls the list so later tracking does nothing;
 * ReleaseUnmanagedObjects releases the raw controller.
 */
#pragma warning disable 0168
using System;
using System.Collections.Generic;

namespace ORiN2.ManagedCAO
{ 
  /// <summary>
  /// 制御対象に関する機能を包含するCaoControllerクラスの.NET Frameworkラッパークラスです
  /// </summary>
  public partial class CCaoController : CCaoObject
  {
    #region 終了処理
    //-------------------------------------------------------------------------------
    // 終了処理
    //-------------------------------------------------------------------------------
    protected override void ReleaseManagedObjects()
    {
      // Each collection is released and its field nulled, so after teardown the collection
      // properties return null and the Add methods throw NullReferenceException instead of
      // touching a released object.
      if (_variables != null)
        _variables.ReleaseComObject();
      _variables = null;

      if (_robots != null)
        _robots.ReleaseComObject();
      _robots = null;

      if (_files != null)
        _files.ReleaseComObject();
      _files = null;

      if (_tasks != null)
        _tasks.ReleaseComObject();
      _tasks = null;

      if (_extensions != null)
        _extensions.ReleaseComObject();
      _extensions = null;

      if (_commands != null)
        _commands.ReleaseComObject();
      _commands = null;

      // The list is shared with AppendCreatedMessage and message_RequestDispose, so it is walked
      // only under the same lock.
      lock (_syncRoot)
      {
        if (_createdMessageList != null)
        {
          // Entries whose message was already collected have a null Target and are skipped; live
          // ones are unsubscribed first so a later dispose of that message no longer calls back
          // into this controller.
          foreach (GenericsWeakReference<CCaoMessageBase> x in _createdMessageList)
          {
            CCaoMessageBase msg = x.Target;
            if (msg != null)
            {
              msg.RequestDispose -= message_RequestDispose;
              msg.ReleaseComObject();
            }
          }
        }
        // A null list marks the controller as released; AppendCreatedMessage,
        // message_RequestDispose and CleanupCreatedMessageList all check for null and then do
        // nothing to the list.
        _createdMessageList = null;
      }


      if (_internalOnMessageEvent != null)
      {
        // GetInvocationList returns a separate array, so removing handlers inside the loop does
        // not change what is being iterated; each one is removed through OnMessage.
        Delegate[] events = _internalOnMessageEvent.GetInvocationList();
        foreach (Delegate eh in events)
        {
          this.OnMessage -= (OnMesssageEventHandler)eh;
        }
      }
    }

    protected override void ReleaseUnmanagedObjects()
    {
      if (_rawCaoController != null)
        MarshalUtil.ReleaseComObject(_rawCaoController);
      _rawCaoController = null;
    }

    #endregion


    #region OnMessageEventHandlerをラップしたイベントの定義

    /// <summary>
    /// Backing event that OnOnMessage raises; ReleaseManagedObjects empties it through OnMessage.
    /// </summary>
    private event OnMesssageEventHandler _internalOnMessageEvent;

    /// <summary>
    /// A wrapper is created only when at least one handler is attached, so unobserved raw messages
    /// are not wrapped or tracked.
    /// </summary>
    private void OnOnMessage(ORiN2.interop.CAO.CaoMessage pICaoMess)
    {
      if (_internalOnMessageEvent != null)
      {
        CCaoMessage msg = null;
        try
        {
          msg = new CCaoMessage(pICaoMess, this);
          msg.AddRef(); // using, Dispose対象にする
          // Tracking the wrapper lets controller teardown release it if the handler never disposes
          // it.
          this.AppendCreatedMessage(msg);
          OnMessageEventArgs e = new OnMessageEventArgs(msg);
          _internalOnMessageEvent(this, e);
        }
        finally
        {
          // The finally balances the AddRef even when a handler throws; if the CCaoMessage
          // constructor itself threw, msg stays null and nothing is released.
          if (msg != null)
            msg.Release();
        }
      }
    }
    #endregion


    #region フィールド
    // 作ったMessageオブジェクトの管理
    private List<GenericsWeakReference<CCaoMessageBase>> _createdMessageList = new List<GenericsWeakReference<CCaoMessageBase>>();

    // COMオブジェクトの参照カウントがゼロになったときにプロパティ等がEmptyになるのを防ぐため，
    // CaoControllerのファクトリメソッド(CaoEngine.Controllers.Add)で作られたオブジェクトは，
    // CCaoObject.ReleaseComObject()が呼ばれるまで解放されないようにアタッチする．  
    private ORiN2.interop.CAO.CaoController _rawCaoController = null;

    /// <summary>
    /// These six wrappers are created once from the raw controller; the properties return the same
    /// instances and the Add methods delegate to them.
    /// </summary>
    private CCaoExtensions _extensions;
    private CCaoFiles _files;
    private CCaoRobots _robots;
    private CCaoTasks _tasks;
    private CCaoVariables _variables;
    private CCaoCommands _commands;

    /// <summary>
    /// Lock object for _createdMessageList; the same thread can take it again because Monitor locks
    /// are reentrant, which CleanupCreatedMessageList relies on.
    /// </summary>
    private object _syncRoot = new object();

    private Int64 _onMessageHandlerAttachedCount =0;

    #endregion


    #region コンストラクタ
    /// <summary>
    /// ctrl must be non-null, since its collection properties are read right away; the raw
    /// reference is kept until ReleaseUnmanagedObjects.
    /// </summary>
    internal CCaoController(ORiN2.interop.CAO.CaoController ctrl)
    {
      this._rawCaoController = ctrl;
      _variables = new CCaoVariables(ctrl.Variables);
      _robots = new CCaoRobots(ctrl.Robots);
      _files = new CCaoFiles(ctrl.Files);
      _tasks = new CCaoTasks(ctrl.Tasks);
      _extensions = new CCaoExtensions(ctrl.Extensions);
      _commands = new CCaoCommands(ctrl.Commands);
    }

    #endregion コンストラクタ


    #region プロパティ・メソッド
    /// <summary>
    /// 属性を取得します
    /// </summary>
    public int Attribute
    {
      get { return _rawCaoController.Attribute; }
    }

    /// <summary>
    /// 拡張機能名を取得します
    /// </summary>
    /// <param name="bstrOption">文字列</param>
    /// <returns>拡張機能名</returns>
    public string[] GetExtensionNames(string bstrOption)
    {
      // Each Get...Names method passes the option string to the raw controller and converts the
      // returned value with GetStringArray.
      return GetStringArray(_rawCaoController.get_ExtensionNames(bstrOption));
    }

    /// <summary>
    /// 拡張機能用のオブジェクトを取得します
    /// </summary>
    /// <value>拡張機能用のオブジェクト</value>
    public CCaoExtensions Extensions
    {
      get { return _extensions; }
    }

    /// <summary>
    /// ファイル名を取得します
    /// </summary>
    /// <param name="bstrOption">文字列</param>
    /// <returns>ファイル名</returns>
    public string[] GetFileNames(string bstrOption)
    {
      return GetStringArray(_rawCaoController.get_FileNames(bstrOption));
    }

    /// <summary>
    /// ファイル用のオブジェクトを取得します
    /// </summary>
    /// <value>ファイル用のオブジェクト</value>
    public CCaoFiles Files
    {
      get { return _files; }
    }

    /// <summary>
    /// ヘルプを取得します
    /// </summary>
    /// <value>ヘルプ</value>
    public string Help
    {
      get { return _rawCaoController.Help; }
    }

    /// <summary>
    /// 識別子を取得します
    /// </summary>
    /// <value>識別子</value>
    public override int Index
    {
      get { return _rawCaoController.Index; }
    }

    /// <summary>
    /// 名前を取得します
    /// </summary>
    /// <value>名前</value>
    public override string Name 
    {
      get { return _rawCaoController.Name; }
    }

    /// <summary>
    /// ロボット名を取得します
    /// </summary>
    /// <param name="bstrOption">文字列</param>
    /// <returns>ロボット名</returns>
    public string[] GetRobotNames(string bstrOption)
    {
      return GetStringArray(_rawCaoController.get_RobotNames(bstrOption));
    }

    /// <summary>
    /// ロボット用のオブジェクトを取得します
    /// </summary>
    /// <value>ロボット用のオブジェクト</value>
    public CCaoRobots Robots
    {
      get { return _robots; }
    }

    /// <summary>
    /// 割り当てた情報を取得/設定します
    /// </summary>
    public object Tag
    {
      get { return _rawCaoController.Tag; }
      // The value passes through CaoUtility.ConvertDecimalToCy before it reaches COM, while the
      // getter returns the COM value without a reverse conversion.
      set { _rawCaoController.Tag = CaoUtility.ConvertDecimalToCy(value); }
    }

    /// <summary>
    /// タスク名を取得します
    /// </summary>
    /// <param name="bstrOption">文字列</param>
    /// <returns>タスク名</returns>
    public string[] GetTaskNames(string bstrOption)
    {
      return GetStringArray(_rawCaoController.get_TaskNames(bstrOption));
    }

    /// <summary>
    /// タスク用のオブジェクトを取得します
    /// </summary>
    /// <value>タスク用のオブジェクト</value>
    public CCaoTasks Tasks
    {
      get { return _tasks; }
    }

    /// <summary>
    /// 変数名を取得します
    /// </summary>
    /// <param name="bstrOption">文字列</param>
    /// <returns>変数名</returns>
    public string[] GetVariableNames(string bstrOption)
    {
      return GetStringArray(_rawCaoController.get_VariableNames(bstrOption));
    }

    /// <summary>
    /// 変数用のオブジェクトを取得します
    /// </summary>
    /// <value>変数用のオブジェクト</value>
    public CCaoVariables Variables
    {
      get { return _variables; }
    }

    /// <summary>
    /// コマンド名を取得します
    /// </summary>
    /// <param name="bstrOption">文字列</param>
    /// <returns>コマンド名</returns>
    public string[] GetCommandNames(string bstrOption)
    {
      return GetStringArray(_rawCaoController.get_CommandNames(bstrOption));
    }

    /// <summary>
    /// コマンド用のオブジェクトを取得します
    /// </summary>
    /// <value>コマンド用のオブジェクト</value>
    public CCaoCommands Commands
    {
      get { return _commands; }
    }

    /// <summary>
    /// IDを取得/設定します
    /// </summary>
    /// <value>識別の為のID</value>
    public object ID
    {
      get { return _rawCaoController.ID; }
      // ID is converted the same way as Tag on set and returned unconverted on get.
      set { _rawCaoController.ID = CaoUtility.ConvertDecimalToCy(value); }
    }

    /// <summary>
    /// 拡張機能用のオブジェクトを追加します
    /// </summary>
    /// <param name="strName">拡張機能名</param>
    /// <param name="strOption">文字列</param>
    /// <returns>拡張機能クラス</returns>
    public CCaoExtension AddExtension(string strName, string strOption)
    {
      // The Add methods are shortcuts that delegate to the matching collection and return whatever
      // its Add returns.
      return _extensions.Add(strName, strOption);
    }

    /// <summary>
    /// ファイル用のオブジェクトを追加します
    /// </summary>
    /// <param name="strName">ファイル名</param>
    /// <param name="strOption">文字列</param>
    /// <returns>ファイルクラス</returns>
    public CCaoFile AddFile(string strName, string strOption)
    {
      return _files.Add(strName, strOption);
    }

    /// <summary>
    /// ロボット用のオブジェクトを追加します
    /// </summary>
    /// <param name="strName">ロボット名</param>
    /// <param name="strOption">文字列</param>
    /// <returns>ロボットクラス</returns>
    public CCaoRobot AddRobot(string strName, string strOption)
    {
      return _robots.Add(strName, strOption);
    }

    /// <summary>
    /// タスク用のオブジェクトを追加します
    /// </summary>
    /// <param name="strName">タスク名</param>
    /// <param name="strOption">文字列</param>
    /// <returns>タスククラス</returns>
    public CCaoTask AddTask(string strName, string strOption)
    {
      return _tasks.Add(strName, strOption);
    }

    /// <summary>
    /// 変数用のオブジェクトを追加します
    /// </summary>
    /// <param name="strName">変数名</param>
    /// <param name="strOption">文字列</param>
    /// <returns>変数クラス</returns>
    public CCaoVariable AddVariable(string strName, string strOption)
    {
      return _variables.Add(strName, strOption);
    }

    /// <summary>
    /// コマンド用のオブジェクトを追加します
    /// </summary>
    /// <param name="strName">コマンド名</param>
    /// <param name="strOption">文字列</param>
    /// <returns>コマンドクラス</returns>
    public CCaoCommand AddCommand(string strName, string strOption)
    {
      return _commands.Add(strName, strOption);
    }

    /// <summary>
    /// コマンドを実行します
    /// </summary>
    /// <param name="strCommandName">コマンド名</param>
    /// <param name="objParam">文字列</param>
    /// <returns>コマンド実行結果</returns>
    public object Execute(string strCommandName, object objParam)
    {
      // The parameter goes through the same conversion as Tag and ID; the result is returned
      // unconverted.
      return _rawCaoController.Execute(strCommandName, CaoUtility.ConvertDecimalToCy(objParam));
    }

    /// <summary>
    /// メッセージを取得します
    /// </summary>
    /// <remarks>
    /// .NET Frameworkから使用する場合は、イベント発生契機で渡されるCCaoMessageオブジェクトを使用することを推奨します。
    /// </remarks>
    /// <returns>メッセージ</returns>
    public CCaoDisposableMessage GetMessage()
    {
      ORiN2.interop.CAO.CaoMessage msg = _rawCaoController.GetMessage();

      // When the raw controller returns null, nothing is wrapped or tracked and the caller gets
      // null.
      if (msg == null)
        return null;

      // Unlike OnOnMessage, no AddRef or Release is done here; the wrapper is handed to the caller
      // after being tracked.
      CCaoDisposableMessage ret = new CCaoDisposableMessage(msg);
      this.AppendCreatedMessage(ret);
      return ret;
    }

    // 作られたメッセージを管理する
    private void AppendCreatedMessage(CCaoMessageBase message)
    {
      // The dispose handler is attached outside the lock; it is attached even when the list is
      // already null and the message is therefore not tracked.
      message.RequestDispose += new EventHandler(message_RequestDispose);
      lock (_syncRoot)
      {
        // Pruning collected entries on every add keeps the list from growing with messages whose
        // wrappers are gone.
        CleanupCreatedMessageList();
        // After release the list is null, and a message that arrives then is not tracked.
        _createdMessageList?.Add(new GenericsWeakReference<CCaoMessageBase>(message));
      }
    }

    // メッセージが破棄されるとき
    private void message_RequestDispose(object sender, EventArgs e)
    {
      // Runs when a tracked message asks to be disposed: it releases that message's COM object,
      // unsubscribes, then removes its entry.
      lock (_syncRoot)
      {
        ((CCaoMessageBase)sender).ReleaseComObject();
        ((CCaoMessageBase)sender).RequestDispose -= message_RequestDispose;
        if (_createdMessageList != null)
        {
          GenericsWeakReference<CCaoMessageBase> foundmsg = null;
          foreach (GenericsWeakReference<CCaoMessageBase> msg in _createdMessageList)
          {
            // Entries are matched by reference equality between the weak target and the sender; an
            // entry whose target was already collected cannot match.
            if (msg.Target == sender)
            {
              foundmsg = msg;
              break;
            }
          }
          if (foundmsg != null)
            _createdMessageList.Remove(foundmsg);
          // Removing the matched entry and then pruning dead ones are both done under the lock
          // already held.
          this.CleanupCreatedMessageList();
        }
      }
    }

    // 作られたメッセージのクリーンナップルーチン．
    private void CleanupCreatedMessageList()
    {
      // Reentrant lock: both callers already hold _syncRoot on the same thread.
      lock (_syncRoot)
      {
        if (_createdMessageList == null)
          return;
        // Iterating backward keeps RemoveAt from shifting unvisited indices; for three entries
        // with 0 and 2 dead, i=2 is removed, i=1 kept, i=0 removed, leaving one entry.
        for (int i = _createdMessageList.Count - 1; i >= 0; i--)
        {
          if (!_createdMessageList[i].IsAllive)
          {
            _createdMessageList.RemoveAt(i);
          }
        }
      }
    }
    #endregion
  }

  /// <summary>
  /// CaoControllerクラスのイベントのハンドラへ渡すイベントデータの情報を含むクラス
  /// </summary>
  public class OnMessageEventArgs : EventArgs
  {
    private CCaoMessage _msg;

    /// <summary>
    /// Holds the wrapper that OnOnMessage built for this single raise of the event.
    /// </summary>
    internal OnMessageEventArgs(CCaoMessage msg)
    {
      _msg = msg;
    }

    /// <summary>
    /// この場合は常に<see cref="CCaoMessage"/>オブジェクトを返します。
    /// </summary>
    public CCaoMessage Message
    {
      // Returns the same wrapper passed to the constructor; OnOnMessage calls Release on it once
      // the handlers return.
      get { return _msg; }
    }
  }

  /// <summary>
  /// OnMessageイベントのイベントハンドラを表します
  /// </summary>
  public delegate void OnMesssageEventHandler(
      object sender,
      OnMessageEventArgs e
      );
}
