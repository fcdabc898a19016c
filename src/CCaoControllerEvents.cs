/*
 * Forwards the raw controller's message event to managed handlers. A counter kept under _syncRoot
 * makes sure the raw event is hooked once for the first handler and unhooked when the count falls
 * back to zero.
 */
namespace ORiN2.ManagedCAO
{
  public partial class CCaoController
  {
    #region イベント
    /// <summary>
    /// コントローラからメッセージを受信したときに発生します
    /// </summary>
    public event OnMesssageEventHandler OnMessage
    {
      add
      {
        lock (_syncRoot)
        {
          _internalOnMessageEvent += value;
          // 最初のハンドラが登録されたときにCOMのイベントへ接続する
          if (++_onMessageHandlerAttachedCount == 1)
            _rawCaoController.OnMessage += OnOnMessage;
        }
      }
      remove
      {
        lock (_syncRoot)
        {
          // Removing a handler that is not registered leaves the combined delegate unchanged, and
          // this comparison against the earlier value detects that case.
          OnMesssageEventHandler attached = _internalOnMessageEvent;
          _internalOnMessageEvent -= value;
          // 登録されていないハンドラの削除は数えない
          if (_internalOnMessageEvent == attached)
            return;
          // 最後のハンドラが削除されたときにCOMのイベントから切断する
          if (--_onMessageHandlerAttachedCount == 0)
            _rawCaoController.OnMessage -= OnOnMessage;
        }
      }
    }
    #endregion
  }
}
