/*
 * Redirects the same file container onto the application's isolated storage, converting backslash
 * paths to forward slashes. The getters translate on each read while the fields keep what was set,
 * so FileNameFull, CreateDirectories and every open and delete use slash paths against
 * mStorageContainer. Close and the line read and write methods are inherited, working on the
 * isolated-storage stream set up here.
 */
using System;
using System.Linq;

using System.IO;
using System.IO.IsolatedStorage;

namespace renvaRia
{
	class FileContainerXbox : FileContainer
	{
		protected IsolatedStorageFile mStorageContainer = null;

		public FileContainerXbox(String pDirectory = "", String pFile = "")
			: base("", "")
		{
			this.mStorageContainer = IsolatedStorageFile.GetUserStoreForApplication();

			this.mFileDirectory = pDirectory;
			this.mFileName = pFile;
		}

		public override string FileDirectory
		{
			// Saves\Slot1 reads back as Saves/Slot1, so FileNameFull for file data.txt becomes
			// Saves/Slot1/data.txt.
			get { return this.mFileDirectory.Replace("\\", "/"); }
			set
			{
				if (this.mIsOpen) { throw new Exception("Cannot change directories with open files."); }
				this.mFileDirectory = value;
			}
		}

		public override string FileName
		{
			get { return this.mFileName.Replace("\\", "/"); }
			set
			{
				if (this.mIsOpen) { throw new Exception("Cannot change file names with open files."); }
				this.mFileName = value;
			}
		}

		public override String FileNameFull
		{
			get { return String.Format("{0}/{1}", FileDirectory, FileName); }
		}

		public override void CreateDirectories()
		{
			String[] directories = StringHelper.Parse(FileDirectory, '/');

			String directoryBuild = "";

			for (int i = 0; i < directories.Length; ++i)
			{
				if (!this.mStorageContainer.DirectoryExists(directoryBuild + directories[i]))
				{
					this.mStorageContainer.CreateDirectory(directoryBuild + directories[i]);
				}
				directoryBuild += directories[i] + "/";
			}
		}

		public override void OpenWrite()
		{
			if (mIsOpen) { throw new Exception("Cannot open new files with open files."); }

			// The empty-name checks read the raw fields, which are empty exactly when the
			// converted getters are.
			if (String.IsNullOrEmpty(mFileDirectory) || String.IsNullOrEmpty(mFileName))
			{
				throw new Exception("Cannot open files when directory and/or file name have not been set.");
			}

			CreateDirectories();

			// FileMode.Create empties an existing file, the same as the disk version.
			this.mFileStream = this.mStorageContainer.OpenFile(FileNameFull, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
			this.mStreamWriter = new StreamWriter(this.mFileStream);

			this.mIsOpen = true;
		}

		public override void OpenAppend()
		{
			if (mIsOpen) { throw new Exception("Cannot open new files with open files."); }

			if (String.IsNullOrEmpty(mFileDirectory) || String.IsNullOrEmpty(mFileName))
			{
				throw new Exception("Cannot open files when directory and/or file name have not been set.");
			}

			CreateDirectories();

			// Opens the store file in append mode, creating it if absent, and wraps the stream in
			// a writer, so mFileStream is set here unlike the disk version.
			this.mFileStream = this.mStorageContainer.OpenFile(FileNameFull, FileMode.Append);
			this.mStreamWriter = new StreamWriter(this.mFileStream);

			this.mIsOpen = true;
		}

		public override bool OpenRead()
		{
			if (mIsOpen) { throw new Exception("Cannot open new files with open files."); }

			if (String.IsNullOrEmpty(mFileDirectory) || String.IsNullOrEmpty(mFileName))
			{
				throw new Exception("Cannot open files when directory and/or file name have not been set.");
			}

			CreateDirectories();

			// Existence is checked in the store; a missing file returns false without opening
			// anything.
			if (!this.mStorageContainer.FileExists(FileNameFull)) { return false; }

			// FileMode.Open on a file just confirmed to exist; the stream is read through a
			// StreamReader for ReadLine and ReadLineParse.
			this.mFileStream = new IsolatedStorageFileStream(FileNameFull, FileMode.Open, this.mStorageContainer);
			this.mStreamReader = new StreamReader(this.mFileStream);

			this.mIsOpen = true;

			return true;
		}

		public override void Delete()
		{
			if (mIsOpen) { throw new Exception("Cannot delete files with open files."); }

			if (String.IsNullOrEmpty(mFileDirectory) || String.IsNullOrEmpty(mFileName))
			{
				throw new Exception("Cannot open files when directory and/or file name have not been set.");
			}

			if (this.mStorageContainer.FileExists(FileNameFull)) { this.mStorageContainer.DeleteFile(FileNameFull); }
		}

		public override void DeleteDirectory()
		{
			if (mIsOpen) { throw new Exception("Cannot delete directories with open files."); }

			if (String.IsNullOrEmpty(mFileDirectory))
			{
				throw new Exception("Cannot delete directories when directory has not been set.");
			}

			// Checks and deletes against the store with the converted slash path.
			if (this.mStorageContainer.DirectoryExists(FileDirectory)) { this.mStorageContainer.DeleteDirectory(FileDirectory); }
		}
	}
}
