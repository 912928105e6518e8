/*
 * Runs the assembly's entry point as a console program, then checks the printed article rows, the
 * total and the measure lines for wall 2.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void ExamplePrintsBothRowsTheTotalAndLinesThatSpanWall2()
    {
        Planner.Fresh();
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // The console is captured here and restored in finally, so a program that throws still
        // leaves Console.Out as it was.
        try { typeof(PlannerScene).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }); }
        finally { Console.SetOut(console); }

        string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal("Colonne 600 | H2000 xL600 xP500 | 249.90€", lines[0].Trim());
        Assert.Equal("Colonne 400 | H2000 xL400 xP500 | 199.90€", lines[1].Trim());
        Assert.Equal("Total: 449.80€ HT", lines[2].Trim());
        int[] wall2 = lines.Where(l => l.Contains("(wall 2)")).Select(l => int.Parse(Regex.Match(l, @"(\d+)mm").Groups[1].Value)).ToArray();
        Assert.Equal(4, wall2.Length);
        // The four wall-2 lengths must sum to between 4996 and 5000, which allows up to 1 mm lost
        // on each line.
        Assert.InRange(wall2.Sum(), 5000 - wall2.Length, 5000);
    }
}
