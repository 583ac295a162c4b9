using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace RenleZa {
	// Maintains an Most Recently Used list of files
	public class MostRecentFiles {
		/// <summary>
		/// This is the width and height in pixels of the thumbnails made for the menu.
		/// </summary>
		public const int mruIconSize = 64;
		Queue files;
		int maxCount = 10; // default

		public MostRecentFiles() {
			files = new Queue();
		} // MostRecentFiles()

		public int Count {
			get { return (files.Count); }
		} // Count()

		public int MaxCount {
			get { return (this.maxCount); }
		} // MaxCount()


		public MostRecentFile[] GetFileList() {
			// Return the queue as an array

			object[] objfiles = files.ToArray();
			MostRecentFile[] mrfiles = new MostRecentFile[objfiles.Length];
			objfiles.CopyTo(mrfiles, 0);
			return (mrfiles);
		} // GetFileList()
		public bool Contains(string fileName) {
			// Check if the specified entry is in the queue
			string findFile = fileName.ToLower();
			foreach (MostRecentFile mrf in files) {
				string listFile = mrf.FileName.ToLower();
				if (String.Compare(listFile, findFile) == 0)
					return (true);
			} // foreach (MostRecentFile mrf in files)

			return (false);
		} // Contains()
		public int GetIndex(string fileName) {
			// Return the index of the given filename in the queue (-1 if not found)
			String findFile = fileName.ToLower();
			int n = 0;
			foreach (MostRecentFile mrf in files) {
				string listFile = mrf.FileName.ToLower();
				if (String.Compare(listFile, findFile) == 0)
					return (n);
				n++;
			} // foreach (MostRecentFile mrf in files)

			return (-1);
		} // GetIndex()
		public void Add(MostRecentFile mrf) {
			if (!Contains(mrf.FileName)) {
				files.Enqueue(mrf);

				// If the size of the queue is greater than maxCount, dequeue
				// the next in line
				while (files.Count > maxCount)
					files.Dequeue();
			} // if (!Contains(mrf.FileName))
		} // Add()
		public void BringToFront(string fileName) {
			if (!Contains(fileName))
				return;
			Queue newQueue = new Queue();
			foreach (MostRecentFile mrf in files) {
				// The first pass keeps every other entry in order, and the second pass appends the
				// matches, which puts the named file at the newest end.
				if (String.Compare(mrf.FileName, fileName, true) != 0)
					newQueue.Enqueue(mrf);
			} // foreach (MostRecentFile mrf in files)
			foreach (MostRecentFile mrf in files) {
				if (String.Compare(mrf.FileName, fileName, true) == 0)
					newQueue.Enqueue(mrf);
			} // foreach (MostRecentFile mrf in files)

			files = newQueue;
		} // BringToFront()
		public void Remove(string fileName) {
			if (!Contains(fileName))
				return;
			Queue newQueue = new Queue();
			foreach (MostRecentFile mrf in files) {
				if (String.Compare(mrf.FileName, fileName, true) != 0)
					newQueue.Enqueue(mrf);
			} // foreach (MostRecentFile mrf in files)

			files = newQueue;
		} // Remove()

		public void AddMru(Settings settings, string path) { AddMru(settings, path, null, false); }

		public void AddMru(Settings settings, string path, Bitmap bm, bool isThumb) {
			try {
				if (path.Length == 0)
					return;

				MostRecentFile mrfile;
				if (bm == null)
					mrfile = new MostRecentFile(path, null);
				else if (isThumb)
					mrfile = new MostRecentFile(path, bm);
				else {
					Bitmap bmThumb = MyImage.CreateThumbnail(bm, mruIconSize, mruIconSize);
					mrfile = new MostRecentFile(path, bmThumb);
				}

				// Removing first makes a re-added path go to the tail, which is the newest end,
				// because Add skips paths that are already listed; the thumbnail is also replaced
				// with the new one.
				Remove(path);
				Add(mrfile);
				SaveMruList(settings);
			} catch (Exception ex) {
				MyMsgBox.ErrorBoxDev(ex);
			}
		} // AddMru()
		public void RemoveMru(Settings settings, string filename) {
			try {
				int index = GetIndex(filename);
				if (index == -1)
					return;

				if (Contains(filename)) {
					// The highest stored key is dropped and the remaining entries are written
					// again with SaveMruList, so the stored keys follow the queue order.
					string key = "MRU" + (Count - 1).ToString();
					settings.Delete(key);
					settings.Delete(key + "Thumb");
					Remove(filename);
					SaveMruList(settings);
				}
			} catch (Exception ex) {
				MyMsgBox.ErrorBoxDev(ex);
			}
		} // RemoveMru()
		public static void LoadMruList(ref MostRecentFiles mostRecentFiles, Settings settings) {
			mostRecentFiles = new MostRecentFiles();
			// Keys MRU0 up to MRU(MaxCount-1) are read in order, and any missing key is skipped;
			// the first exception stops loading, so only the entries read before it remain.
			for (int i = 0; i < mostRecentFiles.MaxCount; i++) {
				try {
					string mruKey = "MRU" + i.ToString();
					string fileName = settings.GetString(mruKey);
					if (fileName != null) {
						Image imageThumb = settings.GetImage(mruKey + "Thumb", false);
						MostRecentFile mrf = new MostRecentFile(fileName, imageThumb);
						mostRecentFiles.Add(mrf);
					} // if (fileName != null)
				} catch (Exception ex) {
					MyMsgBox.ErrorBoxDev(ex);
					break;
				}
			} // for(int i=0;i<mostRecentFiles.MaxCount;i++)
		} // LoadMruList()
		public void SaveMruList(Settings settings) {
			try {
				settings.SetInt32("MRUMax", MaxCount);
				MostRecentFile[] mrFiles = GetFileList();
				// Only indexes below Count are written, so keys with higher indexes from an
				// earlier, longer list are left in the settings.
				for (int i = 0; i < mrFiles.Length; i++) {
					MostRecentFile mrFile = mrFiles[i];
					string mruKey = "MRU" + i.ToString();
					settings.SetString(mruKey, mrFile.FileName);
					settings.SetImage(mruKey + "Thumb", mrFile.Thumb, false);
				} // for (int i = 0; i < mrFiles.Length; i++)
			} catch (Exception ex) {
				MyMsgBox.ErrorBoxDev(ex);
			}
		} // SaveMruList()

		public void UpdateMRUMenuItem(ToolStripMenuItem ToolStripMenuItem, int i) {
			try {
				if (Count > i) {
					ToolStripMenuItem.Visible = true;
					// The queue holds the oldest entry at index 0, so menu slot 0 shows the newest
					// entry; with Count 3, slot 0 reads index 2 and slot 2 reads index 0.
					ToolStripMenuItem.Image = GetFileList()[Count - 1 - i].Thumb;
					ToolStripMenuItem.Text = GetFileList()[Count - 1 - i].FileName;
				} else {
					ToolStripMenuItem.Visible = false;
				}
			} catch (Exception ex) {
				MyMsgBox.ErrorBoxDev(ex);
			}
		} // UpdateMRUMenuItem()

		public void ClearMru(Settings settings) {
			try {
				// All MaxCount key slots are deleted, including ones that were never written.
				for (int i = 0; i < MaxCount; i++) {
					string mruKey = "MRU" + i.ToString();
					settings.Delete(mruKey);
					settings.Delete(mruKey + "Thumb");
				}
				files.Clear();
			} catch (Exception ex) {
				MyMsgBox.ErrorBoxDev(ex);
			}
		} // ClearMru()

	} // class MostRecentFiles
} // namespace RenleZa
