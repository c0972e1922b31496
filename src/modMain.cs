using System;

namespace SendToRecycleBin
{
	internal static class modMain
	{

		/// <summary>
		/// STAThread is kept because the VisualBasic file operations can show shell error dialogs.
		/// </summary>
		[STAThread]
		public static void Main()
		{

			// Each argument is handled on its own, and a failure only prints a message before
			// moving on. An argument that is neither an existing path nor a backslash path with a
			// "*" is skipped without any output.
			foreach (string arg in My.MyProject.Application.CommandLineArgs)
			{
				// A copy is taken because the directory branch may trim a trailing backslash, and
				// the loop variable itself cannot be reassigned.
				string s = arg;
				// Simply check if the item is a file.
				if (System.IO.File.Exists(s))
				{
					try
					{
						// Recycle the file. The FileIO call is the one that Computer.FileSystem.DeleteFile
						// forwards to; Mono's Computer.FileSystem.DeleteFile wrongly deletes a directory.
						Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(s, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
						// Providing Debug-Feedback sometimes helps...
						Console.WriteLine("Deleted file: " + s);
					}
					catch (Exception ex)
					{
						// Report error (Usually "Access Denied")
						Console.WriteLine("Error deleting file: " + s + " (" + ex.Message + ")");
					}
				}
				else if (System.IO.Directory.Exists(s))
				{
					// If the user includes a trailing backslash, remove it, but not from a root such as
					// "C:\", as "C:" alone is the current folder on that drive.
					if (s.EndsWith("\\") && s != System.IO.Path.GetPathRoot(s))
					{
						// Rip the backslash out of the name.
						// Only one trailing backslash is removed, so "C:\Temp\" becomes "C:\Temp".
						s = s.Substring(0, s.Length - 1);
					}
					try
					{
						// Recycle the directory.  Child files and subdirectories will be sent as well.
						// Don't be confused by the name -- DeleteDirectory does not delete anything, it sends
						// to the Bin.
						My.MyProject.Computer.FileSystem.DeleteDirectory(s, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
						// Providing Debug-Feedback sometimes helps...
						Console.WriteLine("Deleted directory: " + s);
					}
					catch (Exception ex)
					{
						// Report error (Usually "Access Denied")
						Console.WriteLine("Error deleting directory: " + s + " (" + ex.Message + ")");
					}
				}
				else if (s.Contains("\\") & s.Contains("*"))
				{
					// Wildcards are handled where files are found according to passed mask, and sent to recycle bin individually

					// Get the directory in which we will be looking for files
					string sDirectory = s.Substring(0, s.LastIndexOf("\\"));
					// A root such as "C:\" keeps its backslash, as above.
					if (sDirectory + "\\" == System.IO.Path.GetPathRoot(sDirectory + "\\")) sDirectory += "\\";
					// Get the search criteria (this will be like "*.txt")
					string sMask = s.Substring(s.LastIndexOf("\\") + 1);

					// GetFiles throws if sDirectory does not exist or if the mask holds path
					// separators; that is reported and the next argument is handled.
					string[] sFoundFiles;
					try
					{
						sFoundFiles = System.IO.Directory.GetFiles(sDirectory, sMask);
					}
					catch (Exception ex)
					{
						Console.WriteLine("Error finding files: " + s + " (" + ex.Message + ")");
						continue;
					}
					// Check if there are any files found
					if (sFoundFiles.Length > 0)
					{
						foreach (string foundFile in sFoundFiles)
						{
							try
							{
								// Recycle the file (FileIO call for Mono, as above).
								Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(foundFile, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
								// Providing Debug-Feedback sometimes helps...
								Console.WriteLine("Deleted file: " + foundFile);
							}
							catch (Exception ex)
							{
								// Report error (Usually "Access Denied")
								Console.WriteLine("Error deleting file: " + foundFile + " (" + ex.Message + ")");
							}
						}
					}
				}
			}
			// If CmdLine does not have switches or argument is just /?
			if ((My.MyProject.Application.CommandLineArgs.Count == 0) | (My.MyProject.Application.CommandLineArgs.Count > 0 && My.MyProject.Application.CommandLineArgs[0] == "/?"))
			{
				// Provide Help-Text...
				Console.WriteLine("Send Files/Folders to Recycle Bin" + "\r\n");
				// The help text is printed after the loop has run. So "/?" is also tried as a path
				// first.
				Console.WriteLine("Usage: sendtorecyclebin [file path]");
				Console.WriteLine("Usage: sendtorecyclebin [folder path]");
				Console.WriteLine("Usage: sendtorecyclebin [folder path\\wildcard]");
			}

		}
	}
}
