using System;
using Xunit;

namespace ORiN2.ManagedCAO.Tests
{
    /// <summary>
    /// Lookup, removal and clearing of a collection, kept in step with the engine's own.
    /// </summary>
    public class CollectionTests : OnController
    {
        private readonly CCaoVariables _variables;

        /// <summary>
        /// xUnit builds a new instance for each test, so this field is read again for every test.
        /// </summary>
        public CollectionTests()
        {
            _variables = Ctrl.Variables;
        }

        [Fact]
        public void LookupByPositionAndName()
        {
            CCaoVariable first = Ctrl.AddVariable("I1", "");
            CCaoVariable second = Ctrl.AddVariable("I2", "");

            Assert.Same(first, _variables[0]);
            Assert.Same(first, _variables["I1"]);
            Assert.Same(second, _variables[1]);
            // Adding a name that is already present returns the same wrapper and no new item, so
            // the count stays at 2.
            Assert.Same(first, Ctrl.AddVariable("I1", ""));
            Assert.Equal(2, _variables.Count);
            Assert.Equal(new[] { first, second }, _variables);
            Assert.True(_variables.Contains(second));
            Assert.True(_variables.IsMember("I2"));
            Assert.True(_variables.IsMember(1));

            Assert.Null(_variables["I9"]);
            Assert.Null(_variables[2]);
            Assert.False(_variables.IsMember("I9"));
            Assert.False(_variables.IsMember(-1));
        }

        [Fact]
        public void RemoveByNameAndPosition()
        {
            CCaoVariable first = Ctrl.AddVariable("I1", "");
            CCaoVariable second = Ctrl.AddVariable("I2", "");
            Ctrl.AddVariable("I3", "");

            Assert.True(_variables.Remove("I1"));
            Assert.False(_variables.Remove("I1"));
            Assert.False(_variables.Contains(first));
            // Once its variable is removed, a wrapper throws on access.
            Assert.Throws<NullReferenceException>(() => first.Value);
            Assert.Equal(new[] { "I2", "I3" }, Ctrl.GetVariableNames(""));

            // After I1 is removed the items are [I2, I3], so position 0 now removes I2.
            Assert.True(_variables.Remove(0));
            Assert.False(_variables.Contains(second));
            Assert.Equal(new[] { "I3" }, Ctrl.GetVariableNames(""));
            Assert.Same(_variables["I3"], _variables[0]);
            // Only I3 is left, at position 0, so position 1 fails and returns false.
            Assert.False(_variables.Remove(1));
        }

        [Fact]
        public void ClearEmptiesWrapperAndEngine()
        {
            CCaoVariable first = Ctrl.AddVariable("I1", "");
            Ctrl.AddVariable("I2", "");

            _variables.Clear();

            Assert.Equal(0, _variables.Count);
            Assert.Empty(Ctrl.GetVariableNames(""));
            Assert.Throws<NullReferenceException>(() => first.Value);
            // Clear also drops the wrappers, so adding I1 again gives a new object.
            Assert.NotSame(first, Ctrl.AddVariable("I1", ""));
        }
    }
}
