using System.Runtime.InteropServices;

namespace ORiN2.ManagedCAO
{
    public static class MarshalUtil
    {
        /// <summary>
        /// Returns the remaining runtime wrapper reference count from Marshal.ReleaseComObject.
        /// </summary>
        public static int ReleaseComObject(object obj)
        {
            int referenceCount = Marshal.ReleaseComObject(obj);
            return referenceCount;
        }
    }
}
