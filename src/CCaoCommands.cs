/*
 * Connects the COM commands collection to the wrapper cache of the generic base. Add creates the
 * command on the COM side, then, under the collection lock, reuses a cached wrapper with the same
 * Index or caches a new one. Get resolves an index or name but returns only a wrapper that is
 * already cached. A raw reference that no new wrapper keeps is released at once.
 */
using System.Runtime.InteropServices;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// ヘルプコマンドを格納したコレクションです．
    /// 
    /// コレクションに登録されているオブジェクトは，以下に示したメソッドやプロパティにより管理することができます．
    /// </summary>
    public class CCaoCommands : CCaoCollection<CCaoCommand>
    {
        private interop.CAO.CaoCommands _rawCaoCommands;

        /// <summary>
        /// 初期化します．
        /// </summary>
        /// <param name="cmds"></param>
        internal CCaoCommands(interop.CAO.CaoCommands cmds)
        {
            _rawCaoCommands = cmds;
        }

        /// <summary>
        /// CAOで実行可能なヘルプコマンドをコレクションに追加します．
        /// </summary>
        /// <param name="strName">ヘルプ等で定義した，ヘルプコマンドの名前</param>
        /// <param name="strOption">オプション．CaoConst.csを参照．</param>
        /// <returns></returns>
        public CCaoCommand Add(string strName, string strOption)
        {
            // The COM call runs outside the lock; only the cache check and the insert are
            // serialized.
            var rawCmd = _rawCaoCommands.Add(strName, strOption);

            lock (this)
            {
                var cmd = GetSameComObjectInstance(rawCmd);
                if (cmd == null)
                {
                    cmd = new CCaoCommand(rawCmd);
                    Add(cmd);
                }
                else
                {
                    // A cached wrapper already holds its own reference to this command, so this
                    // duplicate is released.
                    MarshalUtil.ReleaseComObject(rawCmd);
                }

                return cmd;
            }
        }

        protected override CCaoCommand Get(object index)
        {
            var rawCmd = _rawCaoCommands.Item(index);
            if (rawCmd == null)
            {
                return null;
            }

            var cmd = GetSameComObjectInstance(rawCmd);
            // The raw reference is only used to read its Index and is released before returning. A
            // command that exists in COM but was never added here yields null.
            MarshalUtil.ReleaseComObject(rawCmd);

            return cmd;
        }

        protected override void ReleaseUnmanagedObjects()
        {
            if (this._rawCaoCommands != null)
            {
                MarshalUtil.ReleaseComObject(this._rawCaoCommands);
            }
            this._rawCaoCommands = null;
        }

        /// <summary>
        /// Called by the base Remove after the wrapper has been released, using the name it read
        /// beforehand.
        /// </summary>
        protected override void RemoveRawObject(string name)
        {
            _rawCaoCommands.Remove(name);
        }

        protected override void ClearRawObject()
        {
            this._rawCaoCommands.Clear();
        }
    }
}
