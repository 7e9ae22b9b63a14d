using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("InstrDiag.Tests.CollectionOrder", "InstrDiag.Tests")]

namespace InstrDiag.Tests
{
    /// <summary>
    /// Runs the test classes one after another, those that start a program's own message loop on
    /// another thread (the qualification tool) last: under Mono the windows of later tests get no
    /// messages after such a loop has ended.
    /// </summary>
    public class CollectionOrder : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.Contains(".Qualification.") ? 1 : 0).ThenBy(c => c.DisplayName);
        }
    }
}
