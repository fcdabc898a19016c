/*
 * Keeps a managed cache of wrapper objects next to a COM collection owned by a subclass.
 * Subclasses implement Get, which looks the COM item up by index or name and maps it back to a
 * cached wrapper through GetSameComObjectInstance. That mapping matches on the COM object's Index
 * property. The public indexers call Get under a lock on the collection and turn any exception
 * into null. Removing or clearing releases the wrappers first and then asks the subclass to remove
 * the same entries on the COM side; disposing clears the collection and then calls a subclass
 * hook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// CCaoObjectクラスの汎用コレクションの基底クラスです．
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class CCaoCollection<T> : CCaoBase, System.Collections.Generic.IEnumerable<T>
        where T : CCaoObject
    {
        /// <summary>
        /// コレクションのメンバ
        /// </summary>
        private List<T> _items;

        internal CCaoCollection()
        {
            _items = new List<T>();
        }

        #region implement System.Collections.Generic.IEnumerable

        /// <summary>
        /// Enumerates only the wrappers cached here.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion implement System.Collections.Generic.IEnumerable

        #region プロパティ
        /// <summary>
        /// コレクションのメンバを取得する
        /// </summary>
        /// <param name="index">添え字</param>
        /// <returns>CCaoObjectの派生クラスをジェネリクス型のインスタンスとして返す</returns>
        public T this[int index]
        {
            get
            {
                // Any exception from Get is swallowed. T is a CCaoObject class, so default(T) is
                // null, and Remove and IsMember treat that as not found.
                try
                {
                    lock (this)
                    {
                        return Get(index);
                    }
                }
                catch
                {
                    return default(T);
                }
            }
        }

        /// <summary>
        /// コレクションのメンバを取得する
        /// </summary>
        /// <param name="name">名前</param>
        /// <returns>CCaoObjectの派生クラスをジェネリクス型のインスタンスとして返す</returns>
        public T this[string name]
        {
            get
            {
                try
                {
                    lock (this)
                    {
                        return Get(name);
                    }
                }
                catch
                {
                    return default(T);
                }
            }
        }

        /// <summary>
        /// Linear search of the cache by each wrapper's Index, which reads through to its COM
        /// object. Returns null when no cached wrapper has that index.
        /// </summary>
        private T Find(int index)
        {
            foreach (var item in _items)
            {
                if (item.Index == index)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// コレクションのメンバ数
        /// </summary>
        public int Count { get { return _items.Count; } }
        #endregion プロパティ

        #region メソッド
        /// <summary>
        /// コレクションのメンバを追加する
        /// </summary>
        /// <param name="item">CCaoObjectの派生クラスをジェネリクス型のインスタンスとして返す</param>
        internal void Add(T item)
        {
            lock (this)
            {
                _items.Add(item);
            }
        }

        /// <summary>
        /// コレクションのメンバを削除する
        /// </summary>
        /// <param name="item">CCaoObjectの派生クラスをジェネリクス型のインスタンスとして返す</param>
        /// <returns>削除に成功した場合はtrueを返す</returns>
        private bool Remove(T item)
        {
            lock (this)
            {
                var result = _items.Remove(item);
                if (result == false) { return result; }
                // The name must be read before ReleaseComObject, because Name reads through to the
                // COM object that the next line releases. The name then drives the COM-side
                // removal. A wrapper that was not cached returns false without touching COM.
                var name = item.Name;
                item.ReleaseComObject();
                RemoveRawObject(name);
                return result;
            }
        }

        /// <summary>
        /// コレクションのメンバを削除する
        /// </summary>
        /// <param name="name">メンバ名</param>
        /// <returns>削除に成功した場合はtrueを返す</returns>
        public bool Remove(string name)
        {
            lock (this)
            {
                // The lookup goes through the indexer, so an exception while resolving the name
                // becomes false instead of propagating. The nested lock on this is re-entrant.
                var item = this[name];
                if (item != null)
                {
                    return Remove(item);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// コレクションのメンバを削除する
        /// </summary>
        /// <param name="index">添え字</param>
        /// <returns>削除に成功した場合はtrueを返す</returns>
        public bool Remove(int index)
        {
            lock (this)
            {
                // The integer is passed unchanged to the subclass's Get, which hands it to the COM
                // collection's Item.
                var item = this[index];
                if (item != null)
                {
                    return Remove(item);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// コレクションのメンバをすべて削除する
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                // Each cached wrapper is released before the list is emptied; the COM collection
                // is cleared last.
                foreach (var item in _items)
                {
                    item.ReleaseComObject();
                }
                _items.Clear();
                ClearRawObject();
            }
        }

        /// <summary>
        /// コレクションがCCaoObjectを含んでいるかどうか
        /// </summary>
        /// <param name="item">CCaoObjectの派生クラスをジェネリクス型のインスタンスとして返す</param>
        /// <returns></returns>
        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        /// <summary>
        /// コレクションのメンバを初期化する
        /// </summary>
        protected override sealed void ReleaseManagedObjects()
        {
            // Sealed so that every collection empties its cache before the subclass hook runs.
            // This runs only on explicit release, because the finalizer calls Dispose with
            // disposing false.
            Clear();
            DisposeManagedObjectsForSubclass();
        }

        /// <summary>
        /// コレクションのメンバを初期化する
        /// </summary>
        protected virtual void DisposeManagedObjectsForSubclass() { }

        /// <summary>
        /// RCW本体でのインスタンスを破棄する
        /// </summary>
        /// <param name="name"></param>
        protected abstract void RemoveRawObject(string name);

        /// <summary>
        /// RCW本体でのインスタンスをClearする
        /// </summary>
        protected abstract void ClearRawObject();

        /// <summary>
        /// Subclasses resolve an int or string through their COM collection and return the matching
        /// cached wrapper, or null.
        /// </summary>
        protected abstract T Get(object index);

        /// <summary>
        /// Finds the wrapper already cached for a raw COM object by reading its Index through
        /// reflection. Returns null when the object has no readable Index or no cached wrapper has
        /// that value.
        /// </summary>
        protected T GetSameComObjectInstance(object rawObj)
        {
            PropertyInfo indexProperty = rawObj.GetType().GetProperty("Index");
            if (indexProperty == null || indexProperty.CanRead == false)
            {
                return null;
            }
            // Convert.ToInt32 accepts any convertible numeric, so a short 3 becomes 3.
            int index = Convert.ToInt32(indexProperty.GetValue(rawObj, null));

            return Find(index);
        }

        #endregion メソッド

        /// <summary>
        /// コレクションのメンバが名前で合致するか
        /// </summary>
        /// <param name="name"></param>
        /// <returns>合致している場合はtrue</returns>
        public bool IsMember(string name)
        {
            // True only when the indexer returns a cached wrapper; a lookup that throws counts as
            // not a member.
            return !(this[name] == null);
        }

        /// <summary>
        /// コレクションのメンバが添え字で合致するか
        /// </summary>
        /// <param name="index"></param>
        /// <returns>合致している場合はtrue</returns>
        public bool IsMember(int index)
        {
            return !(this[index] == null);
        }
    }
}
