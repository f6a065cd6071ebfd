/*
 * Appends one entry built from the command-line fields to a list file and saves the list back. It
 * then prints each saved line split into its four fields.
 */
using System;
using System.Collections.Generic;
using TrayMenuMini2;

public static class Program {
    public static int Main(string[] iArgs) {
        if (iArgs.Length < 4) {
            Console.Error.WriteLine("usage: LISTFILE NAME CATEGORY PATH [ARGS]");
            return 1;
        }
        List<string> lines = flib.LoadFromFile(iArgs[0]);
        // A fifth argument is optional; without it the entry gets an empty argument string.
        lines.Add(flib.MergeData(iArgs[1], iArgs[2], iArgs[3], iArgs.Length > 4 ? iArgs[4] : string.Empty));
        flib.SaveToFile(iArgs[0], lines);
        foreach (string line in lines) {
            string[] fields = flib.SplitData(line);
            // An empty result marks a line that does not parse into fields.
            if (fields.Length == 0) {
                Console.WriteLine("not an entry: " + line);
            } else {
                Console.WriteLine("name: " + fields[0] + " | category: " + fields[1] + " | path: " + fields[2] + " | args: " + fields[3]);
            }
        }
        return 0;
    }
}
