/*
 * Checks that NameMappingCache and NewNameCache read back only the list from their latest save, so
 * a save replaces earlier contents instead of appending to them.
 */
using LormeDor.Program.ExcelParser.Cache;
using LormeDor.Program.ExcelParser.Models;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace LormeDor.Program.ExcelParser.Tests
{
    public class CacheTests
    {
        [Fact]
        public void ReadBackWhatWasSavedAndASecondSaveReplacesTheFirst()
        {
            NameMappingCache.Current.SaveNameMappings(new List<NameMapping>
            {
                new NameMapping("Мука", "Мука пшеничная"),
                new NameMapping("Сахар", "Не изменять"),
            });
            NameMappingCache.Current.SaveNameMappings(new List<NameMapping> { new NameMapping("Соль", "Соль йодированная") });

            NewNameCache.Current.SaveNewNames(new List<NewName> { new NewName { Name = "Мука пшеничная" }, new NewName { Name = "Сахар" } });
            NewNameCache.Current.SaveNewNames(new List<NewName> { new NewName { Name = "Соль йодированная" } });

            // Assert.Single fails unless exactly one mapping is left, the "Соль" one from the
            // second save.
            var mapping = Assert.Single(NameMappingCache.Current.GetNameMappings());
            Assert.Equal(("Соль", "Соль йодированная"), (mapping.CurrentName, mapping.NewName));
            Assert.Equal(new[] { "Соль йодированная" }, NewNameCache.Current.GetNewNames().Select(n => n.Name));
        }
    }
}
