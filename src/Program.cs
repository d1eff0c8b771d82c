/*
 * Reads each .txt file under inp/page01, inp/page02 and inp/page03 and writes a matching .csv
 * under out/ with the same subfolder, with one output line per input line. Each of the five
 * pipe-separated fields is word-wrapped by ParseText, at 30 characters for the first and 17 for
 * the rest. The wrapped rows of a field are joined with "|", and the fields are joined with ";".
 * Validate then checks the row lengths, and a line that breaks a limit is marked with a prefix.
 * The start and end of the run are logged through log4net.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SimpsonsParser
{
    class Program
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Program));
        static void Main()
        {
            // Loads the log4net settings from the application's XML configuration, so this must
            // run before the logger writes anything.
            log4net.Config.XmlConfigurator.Configure();
            logger.Info("BEG");
            var result = new List<string>();
            var subs = new[] { "page01", "page02", "page03" };

            foreach (var item in subs)
            {
                // The subfolder sits inside the search pattern, so the returned paths carry the
                // "." root as a prefix.
                var inpFiles = Directory.GetFiles(".", "inp/" + item + "/*.txt");
                foreach (var inp in inpFiles)
                {
                    // Empties the buffer so each output file holds only the lines of its own input
                    // file.
                    result.Clear();
                    // Removes the folder prefix that GetFiles returns for the "." root, leaving
                    // the bare file name.
                    var filename = Path.GetFileName(inp);

                    var lines = File.ReadAllLines(inp);
                    foreach (var line in lines)
                    {
                        // Each input line holds five pipe-separated fields, in the order act, eng,
                        // kor, ind, spa. Four more pipes read a missing field as empty.
                        string[] splits = (line + "||||").Split(new[] { '|' });

                        var act = ParseText(splits[0], 30);
                        var eng = ParseText(splits[1], 17);
                        var kor = ParseText(splits[2], 17);
                        var ind = ParseText(splits[3], 17);
                        var spa = ParseText(splits[4], 17);

                        var actSplits = act.Split(new[] { '|' });
                        var engSplits = eng.Split(new[] { '|' });
                        var korSplits = kor.Split(new[] { '|' });
                        var indSplits = ind.Split(new[] { '|' });
                        var spaSplits = spa.Split(new[] { '|' });
                        // Index 0 is the separator, so the output reads act;eng;kor;ind;spa, and
                        // each field keeps its own "|" row breaks.
                        var parsedLine = string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}", ";", act, eng, kor, ind, spa);

                        // A field of more than three rows has three or more pipes. Such a line
                        // gets a prefix of two backslashes and skips the length check.
                        if (actSplits.Length <= 3 && engSplits.Length <= 3 && korSplits.Length <= 3 && indSplits.Length <= 3 && spaSplits.Length <= 3)
                        {
                            var isValidAct = Validate(actSplits, 30);
                            var isValidEng = Validate(engSplits, 17);
                            var isValidKor = Validate(korSplits, 17);
                            var isValidInd = Validate(indSplits, 17);
                            var isValidSpa = Validate(spaSplits, 17);

                            if (isValidAct && isValidEng && isValidKor && isValidInd && isValidSpa)
                            {
                            }
                            else
                            {
                                // With three rows or fewer, a row can still be too long only when
                                // a single word is wider than the limit, because ParseText puts
                                // such a word on its own row.
                                parsedLine = "//" + parsedLine;
                            }
                        }
                        else
                        {
                            parsedLine = "\\\\" + parsedLine;
                        }

                        result.Add(parsedLine);
                    }
                    filename = filename.Replace(".txt", ".csv");
                    // The out subfolder must already exist, or File.WriteAllLines throws
                    // DirectoryNotFoundException.
                    var outputFileName = "./out/" + item + "/" + filename;
                    File.WriteAllLines(outputFileName, result.ToArray());
                    result.Clear();
                }
            }
            logger.Info("END");
        }

        /// <summary>
        /// Wraps greedily on single spaces. The width test counts the trailing space already added.
        /// For example, with maxLen 5, "ab " is 3 long, so "cd" still fits and "ab cd" stays on one
        /// row. A word longer than maxLen stands alone on its row.
        /// </summary>
        static string ParseText(string input, int maxLen)
        {
            string convertedInput = "";
            string[] splits = input.Split(new[] { ' ' });
            List<string> resultList = new List<string>();
            foreach (var item in splits)
            {
                // The empty-row test places the first word even when it alone exceeds maxLen.
                // Consecutive spaces yield empty items that still add a space each.
                if (convertedInput.Length == 0 || convertedInput.Length + item.Length <= maxLen)
                {
                    convertedInput += item + " ";
                }
                else
                {
                    resultList.Add(convertedInput.Trim());
                    convertedInput = "";
                    convertedInput += item + " ";
                }
            }
            // Flushes the last row. An empty input gives one empty row, so the result is "".
            resultList.Add(convertedInput.Trim());
            return string.Join("|", resultList.ToArray());
        }

        /// <summary>
        /// Returns false as soon as any row is longer than maxLen. An empty array passes.
        /// </summary>
        static bool Validate(string[] texts, int maxLen)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                var text = texts[i];
                if (text.Length > maxLen)
                    return false;
            }
            return true;
        }
    }
}
