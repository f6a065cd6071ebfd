/*
 * Stores a menu list as a text file, one entry per line, each entry in the form name:category:path
 * [args]. CreateFile makes sure the file exists and asks the user whether to retry if creation
 * fails; SaveToFile and LoadFromFile both call it first, so loading a missing file yields an empty
 * list. SplitData and MergeData turn an entry into its four fields and back. They rely on
 * ToArgArray and ToCmdLine to split and rebuild the command, so quoting in the path and arguments
 * survives a save and load round trip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace TrayMenuMini2 {
    public class flib {
        #region FILE MANAGEMENT TOOLKIT
        //create file
        public static bool CreateFile(string iPath) {
            // Only acts when the file is missing, so an existing file is never emptied; the return
            // value reports whether the file exists afterwards.
            StreamWriter sw = null;
            bool done;                                                      //figure out if we are done or not
            if (!File.Exists(iPath)) {                                      //    if the database file is not there...
                done = false;
                sw = new StreamWriter(iPath);                               //        ...create the database file...
                sw.Close();
                // Rechecks after each attempt and loops until the file appears or the user picks
                // Cancel in the dialog.
                while (!done) {
                    if (File.Exists(iPath)) {                               //        ...now that the database file should be there...
                        done = true;
                    } else if (MessageBox.Show("Error Creating File. Retry?\r\n" + iPath, "Confirmation", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Cancel) {
                        done = true;
                    } else {
                        sw = new StreamWriter(iPath);
                    }
                    // Closes the writer from this pass's attempt; when the loop ends, this closes
                    // a writer that is already closed.
                    sw.Close();
                }
            }
            return File.Exists(iPath);
        }

        //save file
        public static void SaveToFile(string iPath, List<string> iData) {
            StreamWriter sw = null;
            if (!CreateFile(iPath)) return;                     //    writes a file as a sequence of lines terminated by a CRLF.
            // Passing false overwrites the whole file, so entries absent from iData are dropped.
            sw = new StreamWriter(iPath, false);
            foreach (string item in iData) {
                sw.WriteLine(item);
            }
            sw.Close();
        }

        //load file
        public static List<string> LoadFromFile(string iPath) {
            List<string> data = null;
            StreamReader sr = null;                             //    reads a file as a sequence of lines terminated by a CRLF.
            string text = null;
            // Creates an empty file when none exists, so the reader below always has a file to
            // open and the result is an empty list.
            CreateFile(iPath);
            data = new List<string>();
            sr = new StreamReader(iPath);
            text = string.Empty;
            while (text != null) {
                text = sr.ReadLine();
                // Blank lines are skipped, but a line made only of spaces is kept.
                if (text != string.Empty && text != null)
                    data.Add(text);
            }
            sr.Close();
            return data;
        }
        #endregion

        #region MERGE AND SPLIT DATA

        /// <summary>
        /// Returns four fields (name, category, path, args), or an empty array when there are fewer
        /// than three colon parts or no command.
        /// </summary>
        public static string[] SplitData(string iText) {
            string[] responseArray = new string[4];
            List<string> tempList;
            tempList = new List<string>();
            string[] result;
            tempList.AddRange(iText.Split(':'));
            if (tempList.Count < 3) {
                result = new string[0];
            } else {
                responseArray[0] = tempList[0];             //    name
                responseArray[1] = tempList[1];             //    category
                // Takes everything after the second colon, so colons in the path are kept; for
                // "Pad:Tools:C:\a.exe x" the offset is 3+5+2=10, giving "C:\a.exe x".
                string text = iText.Substring(tempList[0].Length + tempList[1].Length + 2);     //    command
                tempList.Clear();
                tempList.AddRange(ToArgArray(text));
                if (tempList.Count < 1) {
                    result = new string[0];
                } else {
                    responseArray[2] = tempList[0];         //    path
                    if (tempList.Count > 1) {
                        // The remaining arguments are re-escaped and joined, so args come back in
                        // the same quoted form MergeData writes.
                        responseArray[3] = ToCmdLine( tempList.GetRange(1, tempList.Count - 1).ToArray() );    //    args
                    } else {
                        responseArray[3] = string.Empty;
                    }
                    result = responseArray;
                }
            }
            return result;
        }

        /// <summary>
        /// An empty name defaults to the path's file name without extension, and an empty category
        /// defaults to "Other".
        /// </summary>
        public static string MergeData(string iName, string iCategory, string iPath, string iArgs) {
            //                  name:category:path [arg1] [arg2]
            string response = null;
            List<string> tempList = null;
            if (iName == string.Empty) iName = Path.GetFileNameWithoutExtension(iPath);
            if (iCategory == string.Empty) iCategory = "Other";
            // Colons become underscores so that SplitData finds name and category at the first two
            // colons.
            iName = iName.Replace(":", "_");
            iCategory = iCategory.Replace(":", "_");
            response = iName + ":" + iCategory + ":";
            tempList = new List<string>();
            tempList.Add(iPath);
            tempList.AddRange(ToArgArray(iArgs));
            return response + ToCmdLine(tempList.ToArray());
        }

        #endregion

        #region ARGUMENT CONTROLLER

        /// <summary>
        /// Splits on spaces. A double quote switches quoted mode on or off even in the middle of a
        /// word, and inside quotes "" yields one literal quote; for example, run "say ""hi""" x
        /// gives run, say "hi", x.
        /// </summary>
        public static string[] ToArgArray(string vCmdLine) {
            if (vCmdLine.Trim(' ') == string.Empty) return new string[0];
            int argCount = 0;
            int index = 0;
            bool quoted = false;
            bool newArg = false;
            // One slot per character is the most arguments the text can hold, so argCount never
            // runs past the array.
            string[] strArgArray = new string[vCmdLine.Length];
            for (index = 0; index < strArgArray.Length; ++index) {
                strArgArray[index] = string.Empty;
            }
            for (index = 0; index < vCmdLine.Length; ++index) {
                if (quoted) {
                    // The index check keeps Substring from reading past the last character.
                    if (index != vCmdLine.Length - 1 && vCmdLine.Substring(index, 2) == "\"\"") {
                        strArgArray[argCount] = strArgArray[argCount] + "\"";
                        ++index;
                    } else if (vCmdLine[index] == '"') {
                        quoted = false;
                    } else {
                        strArgArray[argCount] = strArgArray[argCount] + vCmdLine[index];
                    }
                } else if (vCmdLine[index] == ' ') {
                    newArg = true;
                    if (index == 0) {
                        newArg = false;
                    } else {
                        // Only the first of a run of spaces starts a new argument, and a space at
                        // position 0 starts none.
                        if (vCmdLine[index - 1] == ' ') {
                            newArg = false;
                        }
                    }
                    if (newArg == true) { 
                        ++argCount;
                    }
                } else if (vCmdLine[index] == '"') {
                    quoted = true;
                } else {
                    strArgArray[argCount] = strArgArray[argCount] + vCmdLine[index];
                }
            }

            // A trailing space leaves an empty last slot, which is dropped; "a b " fills a, b and
            // "", and returns a and b.
            if (strArgArray[argCount] == string.Empty) {
                --argCount;
            }
            string[] strReturn = new string[argCount+1];
            for (index = 0; index <= argCount; ++index) {
                strReturn[index] = strArgArray[index];
            }
            return strReturn;
        }

        public static string ToCmdLine(string[] vArgArray) {
            string text = null;
            int index;
            try {
                text = string.Empty;
                if (vArgArray.Length > 0) {
                    text = EscapeArgString(vArgArray[0]);
                }
                if (vArgArray.Length > 1) {
                    for (index = 1; index < vArgArray.Length; ++index) {
                        text = text + " ";
                        text = text + EscapeArgString(vArgArray[index]);
                    }
                }
                return text;
            } catch (Exception) {
                return string.Empty;
            }
        }

        /// <summary>
        /// Doubles every quote and wraps the result in quotes when it holds a space or quote,
        /// matching what ToArgArray undoes.
        /// </summary>
        public static string EscapeArgString(string vArg) {
            string text = null;
            int index;
            int equalsPos = -1;
            int spacePos = -1;
            text = string.Empty;
            for (index = 0; index < vArg.Length; ++index) {
                text = text + ((vArg[index] != '"') ? vArg[index].ToString() : "\"\"");
                // Positions are recorded in the escaped text, so they stay valid for the Insert
                // below.
                if (equalsPos == -1 && text[text.Length - 1] == '=') {
                    equalsPos = text.Length - 1;
                }
                if (spacePos == -1 && text[text.Length - 1] == ' ') {
                    spacePos = text.Length - 1;
                }
            }
            // Text with no space and no quote is returned unquoted.
            if (spacePos == -1 && vArg.IndexOf('"') == -1) {
                return text;
            }
            text = text.PadRight(text.Length + 1, '"');
            // When an '=' comes before the first space, the opening quote goes right after that
            // '=': /t=a b becomes /t="a b", while a b becomes "a b".
            return equalsPos == -1 || spacePos < equalsPos ? text.PadLeft(text.Length + 1, '"') : text.Insert(equalsPos + 1, "\"");
        }
        #endregion
    }
}
