using System.Runtime.InteropServices;

namespace ORiN2.ManagedCAO
{
    public static class MarshalUtil
    {
        /// <summary>
        /// Returns the remaining runtime wrapper reference count from Marshal.ReleaseComObject, or 0
        /// for an object that is no COM object, which is left alone.
        /// </summary>
        public static int ReleaseComObject(object obj)
        {
            if (!Marshal.IsComObject(obj))
                return 0;
            return Marshal.ReleaseComObject(obj);
        }
    }
}
