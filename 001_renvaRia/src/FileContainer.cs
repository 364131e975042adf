/*
 * Wraps one text file on disk for line-based reading and writing, naming it by a directory and a
 * file name joined with a backslash. A container has at most one file open at a time: each Open
 * method checks and sets mIsOpen, Close clears it, and the name setters and delete methods refuse
 * to run while it is set. Every open first creates any missing directories; WriteLine writes
 * space-separated words that ReadLineParse splits on spaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;

namespace renvaRia
{
	public class FileContainer
	{
		protected string mFileDirectory = "";
		protected string mFileName = "";
		protected FileStream mFileStream = null;
		protected StreamWriter mStreamWriter = null;
		protected StreamReader mStreamReader = null;
		protected bool mIsOpen = false;

		public static FileContainer Create(String pDirectory = "", String pFile = "")
		{
			return new FileContainer(pDirectory, pFile);
		}

		public static FileContainer[] CreateArray(int pNumber)
		{
			// Every container starts with empty names, so callers must set FileDirectory and
			// FileName before opening.
			List<FileContainer> l = new List<FileContainer>();
			for (int i = 0; i < pNumber; ++i)
			{
				l.Add(FileContainer.Create());
			}

			return l.ToArray();
		}

		protected FileContainer(String pDirectory = "", String pFile = "")
		{
			// Goes through the virtual setters, so a subclass override runs here before the
			// subclass constructor body.
			FileDirectory = pDirectory;
			FileName = pFile;
		}

		public virtual String FileDirectory
		{
			get { return this.mFileDirectory; }
			set
			{
				if (this.mIsOpen) { throw new Exception("Cannot change directories with open files."); }
				this.mFileDirectory = value;
			}
		}

		public virtual String FileName
		{
			get { return this.mFileName; }
			set
			{
				if (this.mIsOpen) { throw new Exception("Cannot change file nameswith open files."); }
				this.mFileName = value;
			}
		}

		public virtual String FileNameFull
		{
			get { return String.Format("{0}\\{1}", this.mFileDirectory, this.mFileName); }
		}

		public virtual void CreateDirectories()
		{
			// Creates each level in turn: for Saves\Slot1 it checks Saves, then Saves\Slot1,
			// carrying the built prefix forward.
			String[] directories = StringHelper.Parse(FileDirectory, '\\');

			String directoryBuild = "";

			for (int i = 0; i < directories.Length; ++i)
			{
				if (!Directory.Exists(directoryBuild + directories[i]))
				{
					Directory.CreateDirectory(directoryBuild + directories[i]);
				}
				directoryBuild += directories[i] + "\\";
			}
		}

		public virtual void OpenWrite()
		{
			if (mIsOpen) { throw new Exception("Cannot open new files with open files."); }

			if (String.IsNullOrEmpty(mFileDirectory) || String.IsNullOrEmpty(mFileName))
			{
				throw new Exception("Cannot open files when directory and/or file name have not been set.");
			}

			CreateDirectories();

			// FileMode.Create empties an existing file, so no end of the old text stays behind.
			this.mFileStream = File.Open(FileNameFull, FileMode.Create, FileAccess.Write);
			this.mStreamWriter = new StreamWriter(mFileStream);

			this.mIsOpen = true;
		}

		public virtual void OpenAppend()
		{
			if (mIsOpen) { throw new Exception("Cannot open new files with open files."); }

			if (String.IsNullOrEmpty(mFileDirectory) || String.IsNullOrEmpty(mFileName))
			{
				throw new Exception("Cannot open files when directory and/or file name have not been set.");
			}

			CreateDirectories();

			// AppendText creates the file if absent and returns a writer with no separate
			// FileStream, so only mStreamWriter is set here.
			this.mStreamWriter = File.AppendText(FileNameFull);
			this.mIsOpen = true;
		}

		public virtual bool OpenRead()
		{
			if (mIsOpen) { throw new Exception("Cannot open new files with open files."); }

			if (String.IsNullOrEmpty(mFileDirectory) || String.IsNullOrEmpty(mFileName))
			{
				throw new Exception("Cannot open files when directory and/or file name have not been set.");
			}

			CreateDirectories();

			// A missing file returns false and leaves the container closed; directories are still
			// created before the check.
			if (!File.Exists(FileNameFull)) { return false; }

			this.mFileStream = File.OpenRead(FileNameFull);
			this.mStreamReader = new StreamReader(mFileStream);

			this.mIsOpen = true;

			return true;
		}

		public virtual void WriteLine(params object[] pStrings)
		{
			if (!mIsOpen) { throw new Exception("Cannot write to a closed file."); }

			for (int i = 0; i < pStrings.Length; ++i)
			{
				// Arguments are joined with single spaces and none trails the last: WriteLine("a",
				// 3) writes "a 3" then a line break.
				this.mStreamWriter.Write(pStrings[i].ToString() + ((i < (pStrings.Length - 1)) ? " " : ""));
			}

			this.mStreamWriter.WriteLine();
			// Flushing on every line puts each line into the file as soon as it is written.
			this.mStreamWriter.Flush();
		}

		public virtual String[] ReadLineParse()
		{
			if (!mIsOpen) { throw new Exception("Cannot read form a closed file."); }

			String s = this.mStreamReader.ReadLine();

			return StringHelper.Parse(s, ' ');
		}

		public virtual String ReadLine()
		{
			if (!mIsOpen) { throw new Exception("Cannot read form a closed file."); }

			return this.mStreamReader.ReadLine();
		}

		public virtual void Close()
		{
			if (!mIsOpen) { throw new Exception("Cannot close a closed file."); }

			// The writer is flushed before closing so buffered text reaches the file; the reader
			// and stream are closed but their fields are left set.
			if (this.mStreamWriter != null)
			{
				this.mStreamWriter.Flush();
				this.mStreamWriter.Close();
				this.mStreamWriter = null;
			}

			if (this.mStreamReader != null)
			{
				this.mStreamReader.Close();
			}

			if (this.mFileStream != null)
			{
				this.mFileStream.Close();
			}

			this.mIsOpen = false;
		}

		public virtual void Delete()
		{
			if (mIsOpen) { throw new Exception("Cannot delete files with open files."); }

			if (String.IsNullOrEmpty(mFileDirectory) || String.IsNullOrEmpty(mFileName))
			{
				throw new Exception("Cannot delete files when directory and/or file name have not been set.");
			}

			if (File.Exists(FileNameFull)) { File.Delete(FileNameFull); }
		}

		public virtual void DeleteDirectory()
		{
			if (mIsOpen) { throw new Exception("Cannot delete directories with open files."); }

			if (String.IsNullOrEmpty(mFileDirectory))
			{
				throw new Exception("Cannot delete directories when directory has not been set.");
			}

			// Directory.Delete without the recursive flag only removes an empty directory.
			if (Directory.Exists(FileDirectory)) { Directory.Delete(FileDirectory); }
		}
	}
}
