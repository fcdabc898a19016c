/*
 * Thin typed wrapper over System.WeakReference: the target is held weakly and cast to T on every
 * read.
 */
using System;


namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// ジェネリックに弱参照を扱うためのクラスです．
    /// </summary>
    /// <typeparam name="T">棄却されることを許可するオブジェクト</typeparam>
    public class GenericsWeakReference<T>
    {
        private WeakReference _ref;

        public GenericsWeakReference(Object target)
        {
            _ref = new WeakReference(target);
        }

        public GenericsWeakReference(Object target, bool trackResurrection)
        {
            _ref = new WeakReference(target, trackResurrection);
        }

        public bool IsAllive { get { return _ref.IsAlive; } }

        /// <summary>
        /// Yields null once the target has been collected, for a reference-type T. The constructors
        /// accept any object, so a target of another type throws InvalidCastException here.
        /// </summary>
        public T Target { get { return (T)_ref.Target; } }

        public bool TrackResurrection { get { return _ref.TrackResurrection; } }
    }
}
