using System;
using System.Text;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.SearchControl;
using Xunit;

namespace Tests
{
    /// <summary>002: the search controls' enum converter for AjaxPro.</summary>
    public class Part002Tests
    {
        [Fact]
        public void GroupingEnumsAreWrittenByNameForTheirTwoTypesOnly()
        {
            var converter = new MyEnumConverter();
            var sb = new StringBuilder();

            converter.Serialize(DayOfWeek.Monday, sb);

            Assert.Equal("\"Monday\"", sb.ToString());
            Assert.Equal(new[] { typeof(GroupedFieldType), typeof(DateFieldGroupStyle) }, converter.SerializableTypes);
        }
    }
}
