/*
 * Defines the Index and Name that every cached CAO wrapper must expose. The generic collections
 * use them to match COM objects with wrappers and to remove items. Also provides a helper that
 * turns COM results into string arrays.
 */
using System;
using System.Collections.Generic;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// CAOオブジェクトのベースクラスです．
    /// </summary>
    public abstract class CCaoObject : CCaoBase
    {
        /// <summary>
        /// オブジェクトのサービスインデックスを取得します．
        /// </summary>
        public abstract int Index { get; }

        /// <summary>
        /// オブジェクトの名前を取得します．
        /// </summary>
        public abstract string Name { get; }

        protected string[] GetStringArray(object obj)
        {
            List<string> strings = new List<string>();
            if (obj == null)
            {
                return null;
            }
            else if(obj is string[])
            {
                // A string array is returned as the same instance, not copied. Other arrays are
                // read by position with GetValue, so an object array {1, "a"} becomes {"1", "a"}.
                return (string[])obj;
            }
            else if (obj is System.Array)
            {
                System.Array ary = (System.Array)obj;
                for (int i = 0; i < ary.Length; i++)
                {
                    strings.Add(System.Convert.ToString(ary.GetValue(i)));
                }
            }
            else
            {
                strings.Add(System.Convert.ToString(obj));
            }
            return strings.ToArray();
        }
    }
}
