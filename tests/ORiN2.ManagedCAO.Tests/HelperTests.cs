/*
 * Checks the library's public helpers. ConvertDecimalToCy turns decimals into CurrencyWrapper
 * values and leaves other values alone, and CCaoBase.ToStringArray turns values into string
 * arrays. GenericsWeakReference's IsAllive and Target follow whether the garbage collector has
 * reclaimed its target.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Xunit;

#pragma warning disable CS0618 // CurrencyWrapper is what the library hands to COM.

namespace ORiN2.ManagedCAO.Tests
{
    /// <summary>
    /// The library's public helpers.
    /// </summary>
    public class HelperTests
    {
        /// <summary>
        /// Fails the test unless the value is a CurrencyWrapper, and returns the decimal it wraps.
        /// </summary>
        private static decimal Wrapped(object value)
        {
            return (decimal)Assert.IsType<CurrencyWrapper>(value).WrappedObject;
        }

        [Fact]
        public void ConvertDecimalToCyWrapsDecimalsOnly()
        {
            Assert.Null(CaoUtility.ConvertDecimalToCy(null));
            Assert.Equal(1.5m, Wrapped(CaoUtility.ConvertDecimalToCy(1.5m)));
            // Non-decimal input comes back unchanged: the string "1.5" stays a string, and an int
            // array is returned as the same instance.
            Assert.Equal("1.5", CaoUtility.ConvertDecimalToCy("1.5"));
            int[] integers = { 1, 2 };
            Assert.Same(integers, CaoUtility.ConvertDecimalToCy(integers));

            var array = Assert.IsType<CurrencyWrapper[]>(CaoUtility.ConvertDecimalToCy(new[] { 1.5m, 2m }));
            Assert.Equal(new[] { 1.5m, 2m }, Array.ConvertAll(array, item => Wrapped(item)));

            // A List<decimal> is not kept as a list; it comes back as a CurrencyWrapper array in
            // the same order.
            var list = Assert.IsType<CurrencyWrapper[]>(CaoUtility.ConvertDecimalToCy(new List<decimal> { 3m, 4.5m }));
            Assert.Equal(new[] { 3m, 4.5m }, Array.ConvertAll(list, item => Wrapped(item)));

            // An object array is converted element by element: the int stays as it was, and the
            // inner decimal array becomes a CurrencyWrapper array.
            var nested = Assert.IsType<object[]>(CaoUtility.ConvertDecimalToCy(new object[] { 1, new[] { 2.5m } }));
            Assert.Equal(1, nested[0]);
            Assert.Equal(2.5m, Wrapped(Assert.IsType<CurrencyWrapper[]>(nested[1])[0]));
        }

        [Fact]
        public void ConvertDecimalToCyKeepsShapeAndOrder()
        {
            decimal[,] matrix = { { 1m, 2m, 3m }, { 4m, 5m, 6m } };
            // A 2 by 3 matrix keeps its rank and both lengths, and each cell stays at its row and
            // column.
            var converted = Assert.IsType<CurrencyWrapper[,]>(CaoUtility.ConvertDecimalToCy(matrix));
            Assert.Equal(2, converted.GetLength(0));
            Assert.Equal(3, converted.GetLength(1));
            for (int row = 0; row < 2; row++)
                for (int column = 0; column < 3; column++)
                    Assert.Equal(matrix[row, column], Wrapped(converted[row, column]));
        }

        [Fact]
        public void ToStringArrayGivesOneStringPerElement()
        {
            Assert.Null(CCaoBase.ToStringArray(null));
            Assert.Equal(new[] { "1", "a" }, CCaoBase.ToStringArray(new object[] { 1, "a" }));
            // A single value that is not an array gives a one-element array.
            Assert.Equal(new[] { "5" }, CCaoBase.ToStringArray(5));
        }

        /// <summary>
        /// Not inlined, so the list made here is held by no local of the calling test and can be
        /// collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static GenericsWeakReference<List<int>> ReferenceToGarbage()
        {
            return new GenericsWeakReference<List<int>>(new List<int> { 1 });
        }

        [Fact]
        public void GenericsWeakReferenceFollowsItsTarget()
        {
            var target = new List<int> { 1 };
            var alive = new GenericsWeakReference<List<int>>(target);
            GenericsWeakReference<List<int>> dropped = ReferenceToGarbage();

            GC.Collect();
            GC.WaitForPendingFinalizers();

            Assert.True(alive.IsAllive);
            Assert.Same(target, alive.Target);
            Assert.False(dropped.IsAllive);
            Assert.Null(dropped.Target);
            // Keeps target reachable until after the assertions, so the collection above could not
            // reclaim it.
            GC.KeepAlive(target);
        }
    }
}
