using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// Helpers that prepare values before they are handed to the COM layer, mainly wrapping
    /// decimals so they marshal as currency.
    /// </summary>
    public class CaoUtility
    {
        #region private method

        /// <summary>
        /// Get array type from specified object
        /// </summary>
        /// <param name="obj">Array, List or any collection</param>
        /// <returns>
        /// Array type
        /// If the object is not array nor list, return null.
        /// If array is object's array, list is object's list, return object's type.
        /// If array is array of array, return array type.
        /// </returns>
        private static Type GetArrayType(object obj)
        {
            // Any .NET array, of any rank, reports its element type directly.
            if (obj is Array)
                return obj.GetType().GetElementType();

            // A non-generic IList only gives object as element type, but a generic IList<T> found
            // later in the interface list wins over it.
            Type listType = null;
            foreach (Type type in obj.GetType().GetInterfaces())
            {
                // array
                if (type == typeof(IList))
                    if (listType == null)
                        listType = typeof(object);

                // list
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>))
                    return type.GetGenericArguments()[0];
            }
            // Null here means the object is neither an array nor a list, which ConvertDecimalToCy
            // treats as a scalar.
            return listType;
        }

        /// <summary>
        /// Determine whether a given object is an Array.
        /// </summary>
        /// <param name="obj">Any object</param>
        /// <returns>true if obj is a Array or List, false if otherwise.</returns>
        private static bool IsArray(object obj)
        {
            // Strings implement neither IList nor IList<T>, so they are treated as scalars rather
            // than character arrays.
            return GetArrayType(obj) != null;
        }

        /// <summary>
        /// Element type of the converted copy: CurrencyWrapper for decimal, object for arrays of
        /// arrays, and the element type itself otherwise.
        /// </summary>
        private static Type GetCopyElementType(Type arrayType)
        {
            return arrayType == typeof(decimal) ? typeof(System.Runtime.InteropServices.CurrencyWrapper) : arrayType.IsArray ? typeof(object) : arrayType;
        }

        /// <summary>
        /// Convert specified object to multi-dimensional Array.
        /// </summary>
        /// <param name="obj">Must be an Array or List</param>
        /// <returns>Converted multi-dimensional Array</returns>
        private static Array ToArray(object obj)
        {
            Type arrayType = GetArrayType(obj);
            // Callers must check IsArray first; a non-list object has no element type to build
            // from.
            if (arrayType == null)
                throw new ArgumentException();

            if (obj is Array)
            {
                var lenList = new List<int>();
                var originalArray = (Array)obj;
                // Arrays whose element type is neither decimal, object nor an array cannot hold
                // decimals, so they are passed through without copying.
                if (arrayType != typeof(decimal) && arrayType != typeof(object) && !arrayType.IsArray)
                    return originalArray;

                // Record every dimension so the copy keeps the same shape, for example a 2x3 array
                // stays 2x3.
                for (int i = 0; i < originalArray.Rank; i++)
                    lenList.Add(originalArray.GetLength(i));

                // Decimal elements become CurrencyWrapper; object arrays and arrays of arrays hold
                // object so mixed elements and nested arrays can each be converted.
                var newArray = Array.CreateInstance(GetCopyElementType(arrayType), lenList.ToArray());

                // Walk the flat element count and rebuild each multi-dimensional index, last
                // dimension fastest.
                for (int i = 0; i < originalArray.Length; i++)
                {
                    int index = i;
                    var indexes = new int[lenList.Count];

                    // Mixed-radix decode: for lengths [2,3] and i = 4, j=1 gives 4%3=1 then 4/3=1,
                    // j=0 gives 1%2=1, so the index is [1,1].
                    for (int j = indexes.Length - 1; j >= 0; j--)
                    {
                        indexes[j] = index % lenList[j];
                        index = index / lenList[j];
                    }
                    // Each element goes back through ConvertDecimalToCy, so nested arrays and
                    // lists inside object arrays are converted too.
                    newArray.SetValue(ConvertDecimalToCy(originalArray.GetValue(indexes)), indexes);
                }
                return newArray;
            }

            // Lists are read through the Item indexer and Count by reflection, so any IList or
            // IList<T> works without a cast.
            var listItem = obj.GetType().GetProperty("Item");
            var listCount = obj.GetType().GetProperty("Count", typeof(int));
            var count = Convert.ToInt32(listCount.GetValue(obj, null));
            // Lists always come out as a one-dimensional array of the element type, of
            // CurrencyWrapper for decimal lists, or of object for lists of arrays.
            var newArray2 = Array.CreateInstance(GetCopyElementType(arrayType), count);
            for (int i = 0; i < count; i++)
                newArray2.SetValue(ConvertDecimalToCy(listItem.GetValue(obj, new object[] { i })), i);
            return newArray2;
        }

        #endregion


        /// <summary>
        /// Convert Decimal type to Cy type.
        /// </summary>
        /// <param name="obj">Object to convert</param>
        /// <returns>Converted object</returns>
        public static object ConvertDecimalToCy(object obj)
        {
            // Null passes through unchanged.
            if (obj == null)
                return null;
            // Arrays and lists are checked before decimal so their elements are converted one by
            // one.
            if (IsArray(obj))
                return ToArray(obj);
            // Wrapping in CurrencyWrapper makes the value marshal as COM currency instead of
            // decimal.
            if (obj is decimal)
                return new System.Runtime.InteropServices.CurrencyWrapper(obj);
            return obj;
        }
    }
}
