/*
 * Builds an export input whose column converter and excluded-column list are handed to a CSV
 * writer, writes two rows, and reads back every file the writer produced. The expected lines show
 * that the header is kept as given, the third column is dropped, and the second column's Unix
 * seconds are rewritten as a UTC date.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace DM2WebLib.Tests
{
    /// <summary>Job S10: export inputs whose value converters feed a report writer.</summary>
    public class ExportInputTests
    {
        [Fact]
        public void ExportInput_ConvertersAndExcludedColumns_ShapeTheCsvReport()
        {
            string dir = Path.Combine(TestEnvironment.Root, "s10-export");
            Directory.CreateDirectory(dir);
            ExportResultsInput input = new ExportResultsInput
            {
                exportName = "cases",
                fields = new[] { "name", "modified", "secret" },
                excludeFieldsIndex = new System.Collections.Generic.List<int> { 2 },
                transformFields = new System.Collections.Generic.Dictionary<int, ValueConverter.ValueConverterInput>
                {
                    {
                        1, new ValueConverter.ValueConverterInput
                        {
                            converterInput = "yyyy-MM-dd",
                            convert = (format, text) => DateTimeOffset.FromUnixTimeSeconds(long.Parse(text)).UtcDateTime.ToString((string)format, CultureInfo.InvariantCulture)
                        }
                    }
                },
                summaryInfo = new ExportSummaryInput { keyword = "contract" },
                flaInfo = new ExportFLAInput { sortBy = "modified" },
                reportWriter = new csvWriter(dir, "cases") { Headers = "name,modified" }
            };
            // The exclusions and converters are set on the writer itself before any line is
            // written. The converter keyed 1 applies to the second column, since indexes start at
            // 0.
            csvWriter writer = (csvWriter)input.reportWriter;
            writer.ExcludeColumns = input.excludeFieldsIndex.ToArray();
            writer.ConvertFields = input.transformFields;

            writer.WriteLine("a.txt,1700000000,pw1");
            writer.WriteLine("b.txt,1710000000,pw2");
            // The files are read back only after Close.
            writer.Close();

            string[] lines = writer.WrittenFiles.SelectMany(File.ReadAllLines).ToArray();
            // 1700000000 seconds is 2023-11-14 UTC and 1710000000 is 2024-03-09 UTC, both
            // formatted with the invariant culture. The 'pw' values are absent because index 2 is
            // excluded.
            Assert.Equal(new[] { "name,modified", "a.txt,2023-11-14", "b.txt,2024-03-09" }, lines);
        }
    }
}
