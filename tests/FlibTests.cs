/*
 * Unit tests for the list-file helpers: creating, saving and loading the file, merging and
 * splitting entry lines, and parsing and building argument strings. Each test instance gets its
 * own random temporary directory, created in the constructor and deleted with its contents in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TrayMenuMini2;
using Xunit;

public class FlibTests : IDisposable {
    private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    private readonly string path;

    public FlibTests() {
        Directory.CreateDirectory(dir);
        path = Path.Combine(dir, "list.txt");
    }

    public void Dispose() {
        Directory.Delete(dir, true);
    }

    [Fact]
    public void CreateFileMakesAMissingFileAndLeavesAnExistingOne() {
        Assert.True(flib.CreateFile(path));
        Assert.Equal(string.Empty, File.ReadAllText(path));
        File.WriteAllText(path, "kept");
        Assert.True(flib.CreateFile(path));
        Assert.Equal("kept", File.ReadAllText(path));
    }

    [Fact]
    public void SaveToFileWritesAndLoadFromFileReadsBackWithoutBlankLines() {
        flib.SaveToFile(path, new List<string> { "one", "", "two" });
        // The blank line is written to disk; only loading drops it.
        Assert.Equal(new[] { "one", "", "two" }, File.ReadAllLines(path));
        Assert.Equal(new List<string> { "one", "two" }, flib.LoadFromFile(path));
    }

    [Fact]
    public void SaveToFileOverwritesALongerFile() {
        File.WriteAllLines(path, new[] { "a", "b", "c" });
        flib.SaveToFile(path, new List<string> { "x" });
        Assert.Equal(new[] { "x" }, File.ReadAllLines(path));
    }

    [Fact]
    public void LoadFromFileCreatesAMissingFileAsAnEmptyList() {
        Assert.Empty(flib.LoadFromFile(path));
        Assert.True(File.Exists(path));
    }

    [Fact]
    public void MergeDataQuotesAPathWithAColonAndSpaceThatSplitDataGivesBack() {
        string line = flib.MergeData("Pad", "Tools", @"C:\my dir\a.exe", "\"my file.txt\"  /x=a");
        // The path is quoted because it holds a space, and the doubled space in the arguments
        // collapses to one.
        Assert.Equal(@"Pad:Tools:""C:\my dir\a.exe"" ""my file.txt"" /x=a", line);
        Assert.Equal(new[] { "Pad", "Tools", @"C:\my dir\a.exe", "\"my file.txt\" /x=a" }, flib.SplitData(line));
    }

    [Fact]
    public void MergeDataFallsBackOnEmptyNameAndCategoryAndReplacesColons() {
        // An empty name falls back to the executable's file name without extension, and an empty
        // category to Other; a blank argument string adds no trailing text.
        Assert.Equal("pad:Other:/opt/pad.exe", flib.MergeData("", "", "/opt/pad.exe", ""));
        Assert.Equal("a_b:c_d:/opt/pad.exe", flib.MergeData("a:b", "c:d", "/opt/pad.exe", " "));
    }

    [Fact]
    public void SplitDataGivesFourFieldsKeepingColonsInThePath() {
        // Only the first two colons split; the rest of the line is the command, whose first word
        // is the path.
        Assert.Equal(new[] { "Pad", "Tools", @"C:\a.exe", "x" }, flib.SplitData(@"Pad:Tools:C:\a.exe x"));
    }

    [Fact]
    public void SplitDataGivesNoFieldsForTooFewColonsOrABlankCommand() {
        Assert.Empty(flib.SplitData("Pad:Tools"));
        Assert.Empty(flib.SplitData("Pad:Tools:   "));
    }

    [Fact]
    public void ToArgArrayParsesSpacesQuotesAndDoubledQuotes() {
        // Doubled quotes inside a quoted argument yield one literal quote, and runs of spaces only
        // separate arguments.
        Assert.Equal(new[] { "a", "b \"c\"", "d" }, flib.ToArgArray(" a   \"b \"\"c\"\"\" d "));
    }

    [Fact]
    public void ToArgArrayGivesNoArgumentsForEmptyQuotesOrBlanks() {
        Assert.Empty(flib.ToArgArray("\"\""));
        Assert.Empty(flib.ToArgArray("   "));
    }

    [Fact]
    public void ToCmdLineQuotesArgumentsWithSpacesAfterAnyLeadingEquals() {
        // When the text before an equals sign has no space, only the value after it is quoted;
        // embedded quotes are doubled and force quoting even without a space.
        Assert.Equal("\"a b\" /x=\"a b\" \"a b=c\" \"say \"\"hi\"\"\" \"a\"\"b\" plain",
            flib.ToCmdLine(new[] { "a b", "/x=a b", "a b=c", "say \"hi\"", "a\"b", "plain" }));
    }
}
