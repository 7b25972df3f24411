/*
 * Checks that Clone makes a deep copy: a list inside the copied dictionary grows without changing
 * the original's list.
 */
using System.Collections.Generic;
using Brironix.LumberTrack.Common.Utils;
using Xunit;

namespace LumberTrack.Picking.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void CloneCopiesTheWholeGraphApart()
        {
            var original = new Dictionary<string, List<int>> { ["tags"] = new List<int> { 1, 2 } };
            var copy = original.Clone();
            copy["tags"].Add(3);
            Assert.Equal(new[] { 1, 2 }, original["tags"]);
            Assert.Equal(new[] { 1, 2, 3 }, copy["tags"]);
        }
    }
}
