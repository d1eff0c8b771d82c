/*
 * Tests run the built Program.dll as its own dotnet process in a throwaway temp folder, feed it
 * pipe-separated text files under inp/pageNN, and check the semicolon-separated .csv files it
 * writes under the matching out/pageNN. Run creates the folder tree and input files before
 * starting the process, then returns the exit code, the captured stdout and the folder for the
 * assertions.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SimpsonsParser.Tests
{
    public class ProgramTests
    {
        // Runs "dotnet Program.dll" in a fresh folder holding inp/page01..03 and out/page01..03,
        // with the given input files written under inp first.
        static (int ExitCode, string Output, string Folder) Run(params (string Path, string[] Lines)[] inputs)
        {
            // A GUID in "N" format (32 hex digits, no hyphens) gives each call its own folder, so
            // tests never read each other's outputs.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            foreach (var page in new[] { "page01", "page02", "page03" })
            {
                Directory.CreateDirectory(Path.Combine(folder, "inp", page));
                Directory.CreateDirectory(Path.Combine(folder, "out", page));
            }
            // Input paths are relative to inp, so "page01/a.txt" lands in inp/page01.
            foreach (var input in inputs)
                File.WriteAllLines(Path.Combine(folder, "inp", input.Path), input.Lines);

            // The path is quoted so a base directory containing spaces still reaches dotnet as one
            // argument.
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Program.dll") + "\"")
            {
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(start))
            {
                // Stdout is read to the end before waiting, so a full pipe buffer cannot stall the
                // child while the test waits on it.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output, folder);
            }
        }

        [Fact]
        public void ConvertsEachTextFileToCsvUnderTheMatchingOutPage()
        {
            var run = Run(
                ("page01/a.txt", new[] { "Homer eats|Where is my donut?|도넛|Donat|Dona", "Marge|Hi|안녕|Hai|Hola" }),
                ("page03/b.txt", new[] { "Bart|Eat my shorts!|반바지|Celana|Calzones" }));

            Assert.Equal(0, run.ExitCode);
            Assert.Contains("BEG", run.Output);
            Assert.Contains("END", run.Output);
            // "Where is my donut?" is 18 characters, one past the width of 17, so its last space
            // becomes '|'; lines end in "\n".
            Assert.Equal("Homer eats;Where is my|donut?;도넛;Donat;Dona\nMarge;Hi;안녕;Hai;Hola\n",
                File.ReadAllText(Path.Combine(run.Folder, "out/page01/a.csv")));
            Assert.Equal("Bart;Eat my shorts!;반바지;Celana;Calzones\n",
                File.ReadAllText(Path.Combine(run.Folder, "out/page03/b.csv")));
        }

        [Fact]
        public void WrapsAtTheWidthsAndMarksLongFieldsAndLongWords()
        {
            var run = Run(("page02/rules.txt", new[]
            {
                // act fits at exactly 30 and the others at exactly 17; one more character wraps.
                "aaaaaaaaaaaaaa bbbbbbbbbbbbbbb|aaaaaaaa bbbbbbbb|a|a|a",
                "aaaaaaaaaaaaaa bbbbbbbbbbbbbbbb|aaaaaaaa bbbbbbbbb|a|a|a",
                // Three rows stay unmarked; four rows mark the line with "\\".
                "a|aaaaaaaaa bbbbbbbbb ccccccccc|a|a|a",
                "a|a|aaaaaaaaa bbbbbbbbb ccccccccc ddddddddd|a|a",
                // A word longer than its width marks the line with "//".
                "a|a|a|aaaaaaaaaaaaaaaaaa|a",
            }));

            Assert.Equal(new[]
            {
                "aaaaaaaaaaaaaa bbbbbbbbbbbbbbb;aaaaaaaa bbbbbbbb;a;a;a",
                "aaaaaaaaaaaaaa|bbbbbbbbbbbbbbbb;aaaaaaaa|bbbbbbbbb;a;a;a",
                "a;aaaaaaaaa|bbbbbbbbb|ccccccccc;a;a;a",
                "\\\\a;a;aaaaaaaaa|bbbbbbbbb|ccccccccc|ddddddddd;a;a",
                "//a;a;a;aaaaaaaaaaaaaaaaaa;a",
            }, File.ReadAllLines(Path.Combine(run.Folder, "out/page02/rules.csv")));
        }
    }
}
