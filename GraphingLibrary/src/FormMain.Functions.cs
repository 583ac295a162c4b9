/*
 * Runs the expression side of the main graphing window. Calculator buttons and typed keys build an
 * expression in the box. AddToList completes and checks that expression and moves it into the
 * checked list, and RefreshPlotter draws every checked entry when the refresh timer ticks. A
 * bounded undo/redo history keeps snapshots of the colors, the plotter range or the list contents;
 * while GetHistory restores one, the updating flag stops history writes and timer starts.
 * Expressions are saved to and opened from one-line text files, a ten-item recent-files menu is
 * kept through mostRecentFiles, and the graph can be rendered into a new bitmap that is saved to a
 * file or copied to the clipboard.
 */
namespace GraphingLibrary
{
	using System;
	using System.Drawing;
	using RenleZa;
	using System.IO;
	using System.Windows.Forms;
	using AdobeColorPicker;
    using RenleZa.Controls;

    public partial class FormMain : ToolTipForm
	{
        /// <summary>
        /// Asks for a file, with "expression" as the suggested name, and passes the choice on with
        /// addMru true. Read errors are reported inside Open(path, addMru), so this catch only sees
        /// errors from the dialog itself.
        /// </summary>
        private void Open()
		{
			try
			{
				OpenFileDialog dlg = new OpenFileDialog();
				dlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
				dlg.FileName = "expression";

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					Open(dlg.FileName, true);
				}
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		/// <summary>
		/// Reads only the first line of the file into the expression box and runs it through
		/// AddToList, so the expression is added to the list like a typed one. addMru is false when
		/// reopening from the recent menu, which already holds the path. An empty path returns
		/// quietly, and any failure shows an open-error box instead of being thrown.
		/// </summary>
		private void Open(string path, bool addMru)
		{
			if (path.Length == 0)
			{
				return;
			}

			try
			{
				TextReader tr = new StreamReader(path);

				txtExpression.Text = tr.ReadLine();
				AddToList();

				tr.Close();
				
				tr = null;

				// mostRecentFiles stays null until UpdateMRUMenu loads it; until then no recent
				// entry is recorded.
				if (addMru && mostRecentFiles != null)
				{
                    mostRecentFiles.AddMru(settings, path);
                    UpdateMRUMenu();
				}
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBoxOpen(this, ex, path, staticVariables);
			}
		}

		/// <summary>
		/// Writes the expression box text as a single line, which matches what Open reads back. The
		/// chosen name is kept in filename as the default for the next save.
		/// </summary>
		private void Save()
		{
			try
			{
				SaveFileDialog dlg = new SaveFileDialog();
				dlg.Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
				dlg.FileName = filename;

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					// filename is set before writing, so a failed write reports the name the user
					// picked.
					filename = dlg.FileName;
					StreamWriter sw= new StreamWriter(filename);
					sw.WriteLine(txtExpression.Text);

					sw.Flush();
					sw.Close();

					if (mostRecentFiles != null)
					{
                        mostRecentFiles.AddMru(settings, dlg.FileName);
                        UpdateMRUMenu();
					}
				}
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBoxSave(this, ex, filename, staticVariables);
			}
		}

		/// <summary>
		/// GetSaveImage builds saveImg from a size dialog, and null means it was cancelled. For the
		/// clipboard the method returns right after copying. For a file, the format comes from the
		/// extension: once before the dialog to preselect the filter, and again from the chosen
		/// name to pick the encoder settings.
		/// </summary>
		private void SaveImage(bool clipBoard)
		{
            this.Refresh();

            try
			{
				Cursor = Cursors.WaitCursor;
                GetSaveImage();

				if (saveImg == null)
				{
                    Cursor = Cursors.Default;
                    return;
				}
				
				if (clipBoard)
				{
					Clipboard.SetImage(saveImg);

					return;
				}

				int dotIndex = imageFile.LastIndexOf(".");
                // Example: "graph.jpg" has its dot at 5, giving "JPG"; a name with no dot, or
                // whose only dot is its first character, falls back to "PNG".
                string ext = dotIndex > 0 ? imageFile.Substring(dotIndex + 1).ToUpper() : "PNG";

                saveFileDialog.FileName = imageFile;
                saveFileDialog.AddExtension = true;
                saveFileDialog.Filter = MyFilter.SaveDialogFilterSimple();
                saveFileDialog.FilterIndex = MyFilter.SaveDialogFilterIndexSimple(ext);

                Cursor = Cursors.Default;

                if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                if (saveFileDialog.FileName == "")
                {
                    return;
                }

                Refresh();

				// The chosen name becomes the default name for the next export.
				imageFile = saveFileDialog.FileName;

                dotIndex = imageFile.LastIndexOf(".");
                ext = dotIndex > 0 ? imageFile.Substring(dotIndex + 1).ToUpper() : "PNG";
                
				ext.ToUpper();

				if (ext == "JPG")
				{
                    Refresh();

                    // The form and quality are passed by reference, so MyImage can set them and
                    // the fields keep them for later exports. A false return cancels the save.
                    if (!MyImage.JPGQuality(this, ref jpgForm, staticVariables, saveImg, ref quality))
					{
						return;
					}
				}
				else if (ext == "GIF")
				{
                    Refresh();

                    // Threshold and dithering are likewise kept in fields between exports; a false
                    // return cancels.
                    if (!MyImage.GIFQuality(this, ref gifForm, staticVariables, saveImg, ref threshold, ref dithering))
					{
						return;
					}
				}

                Refresh();

                Cursor = Cursors.WaitCursor;
				
				// quality, threshold and dithering are passed for every format, so a PNG save
				// still receives the last JPG and GIF settings.
				MyImage.Save(staticVariables, saveImg, imageFile, ext, quality, threshold, dithering);
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBoxSave(this, ex, imageFile, staticVariables);
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// The size dialog is created once and re-initialised on each use. After OK, a 32-bit ARGB
		/// bitmap of the chosen width and height is drawn by the plotter and tagged with the chosen
		/// resolution on both axes.
		/// </summary>
		private void GetSaveImage()
		{
			try
			{
				if (newImageForm == null)
				{
                    newImageForm = new NewImageForm(staticVariables, ShowHelp);
				}

				newImageForm.Init();

				// The previous export bitmap is disposed before the dialog, so a cancelled dialog
				// leaves no image for SaveImage to save or copy.
				Utility.DisposeImage(ref saveImg);

                if (newImageForm.ShowDialog() != DialogResult.OK)
				{
					return;
				}

                saveImg = new Bitmap(newImageForm.ImageWidth, newImageForm.ImageHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                Refresh();

                expPlotter.Apply(saveImg);

                saveImg.SetResolution(newImageForm.ImageResolution, newImageForm.ImageResolution);
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Each read wraps the current plotter in a new Graph object.
		/// </summary>
		public Graph Filter
		{
			get
			{
				return new Graph(expPlotter);
			}
		}

		/// <summary>
		/// Each of the ten recent-file items passes its own menu position, 0 to 9.
		/// </summary>
		private void menuMRU0_Click(object sender, EventArgs e)
		{
			OpenRecentFile(0);
		}

		private void menuMRU1_Click(object sender, EventArgs e)
		{
			OpenRecentFile(1);
		}

		private void menuMRU2_Click(object sender, EventArgs e)
		{
			OpenRecentFile(2);
		}

		private void menuMRU3_Click(object sender, EventArgs e)
		{
			OpenRecentFile(3);
		}

		private void menuMRU4_Click(object sender, EventArgs e)
		{
			OpenRecentFile(4);
		}

		private void menuMRU5_Click(object sender, EventArgs e)
		{
			OpenRecentFile(5);
		}

		private void menuMRU6_Click(object sender, EventArgs e)
		{
			OpenRecentFile(6);
		}

		private void menuMRU7_Click(object sender, EventArgs e)
		{
			OpenRecentFile(7);
		}

		private void menuMRU8_Click(object sender, EventArgs e)
		{
			OpenRecentFile(8);
		}

		private void menuMRU9_Click(object sender, EventArgs e)
		{
			OpenRecentFile(9);
		}

		/// <summary>
		/// The list is cleared only after the user answers Yes; with no list loaded nothing
		/// happens.
		/// </summary>
		private void menuClearList_Click(object sender, EventArgs e)
		{
			if (mostRecentFiles == null)
			{
				return;
			}

			if (MyMsgBox.AskYesNo(this, LP.Text(staticVariables.language, LanguageItem.ClearMRUList), staticVariables) == DialogResult.Yes)
			{
                mostRecentFiles.ClearMru(settings);

                UpdateMRUMenu();
			}
		}

		/// <summary>
		/// The outer empty catch swallows any error, including a menu position that is not in the
		/// list, so such a click does nothing.
		/// </summary>
		private void OpenRecentFile(int index)
		{
			try
			{
				Refresh();

				Cursor = Cursors.WaitCursor;
				if (mostRecentFiles == null)
				{
					return;
				}

				// Menu position 0 reads the last element of GetFileList, position 1 the one before
				// it. With Count 4, index 0 maps to element 3 and index 3 to element 0.
				string path = mostRecentFiles.GetFileList()[mostRecentFiles.Count - 1 - index].FileName;

				try
				{
					Open(path, false);
				}
				catch (Exception ex)
				{
                    MyMsgBox.ErrorBoxOpen(this, ex, path, staticVariables);

					if (mostRecentFiles != null)
					{
                        mostRecentFiles.RemoveMru(settings, path);
					}

					UpdateMRUMenu();
				}
			}
			catch
			{
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Loads the recent list on first use, then updates all ten menu items with the same
		/// positions that the click handlers pass to OpenRecentFile.
		/// </summary>
		private void UpdateMRUMenu()
		{
			try
			{
				if (mostRecentFiles == null)
				{
                    MostRecentFiles.LoadMruList(ref mostRecentFiles, settings);
				}

				// "Clear list" and its separator are shown only when at least one recent file
				// exists.
				menuClearList.Visible = menuClearListSeperator.Visible = mostRecentFiles.Count > 0;

				mostRecentFiles.UpdateMRUMenuItem(menuMRU0, 0);
				mostRecentFiles.UpdateMRUMenuItem(menuMRU1, 1);
				mostRecentFiles.UpdateMRUMenuItem(menuMRU2, 2);
				mostRecentFiles.UpdateMRUMenuItem(menuMRU3, 3);
				mostRecentFiles.UpdateMRUMenuItem(menuMRU4, 4);
				mostRecentFiles.UpdateMRUMenuItem(menuMRU5, 5);
				mostRecentFiles.UpdateMRUMenuItem(menuMRU6, 6);
				mostRecentFiles.UpdateMRUMenuItem(menuMRU7, 7);
				mostRecentFiles.UpdateMRUMenuItem(menuMRU8, 8);
				mostRecentFiles.UpdateMRUMenuItem(menuMRU9, 9);
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
			}
		}

        /// <summary>
        /// Gives the plotter focus when it is clicked.
        /// </summary>
        private void expPlotter_Click(object sender, EventArgs e)
		{
			expPlotter.Select();
		}

		private void txtExpression_TextChanged(object sender, EventArgs e)
		{
			// WriteText clears and refills the box, which moves the caret, so its position is
			// saved here and put back afterwards.
			int selectStart = txtExpression.SelectionStart;

			// WriteText's own edits raise TextChanged again (they do under Mono); unhooked meanwhile.
			txtExpression.TextChanged -= txtExpression_TextChanged;
			WriteText(txtExpression.Text);
			txtExpression.TextChanged += txtExpression_TextChanged;

			txtExpression.SelectionStart = selectStart;
		}

		/// <summary>
		/// A negative count steps one entry back (undo) and a positive count steps one entry
		/// forward (redo) when a later entry exists. Zero reapplies the current entry without
		/// moving. The index stays within 0..MAX_HIS-1.
		/// </summary>
		public void Back(int count)
		{
			try
			{
				// Example: with entries 0 to 3 filled and hisIndex 3, Back(-1) moves to 2, and
				// GetHistory(-1) uses the action of entry 3 to decide which part to restore.
				if (count == 0)
				{
					GetHistory(count);
				}
				else if (count < 0 && hisIndex > 0)
				{
					hisIndex--;
					GetHistory(count);
				}
				else if (count > 0 && hisIndex < MAX_HIS - 1 && history[hisIndex + 1] != null)
				{
					hisIndex++;
					GetHistory(count);
				}

                // The hisIndex < MAX_HIS - 1 test keeps history[hisIndex + 1] in range. Redo is
                // enabled only while the next slot is filled, and UpdateHistory empties those
                // slots on each new step.
                btnUndo.Enabled = hisIndex > 0;
                btnRedo.Enabled = hisIndex < MAX_HIS - 1 && history[hisIndex + 1] != null;
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		/// <summary>
		/// The updating flag makes SetTimer and UpdateHistory return early, so rebuilding the list
		/// or colors does not add a new entry or start the timer.
		/// </summary>
		public void GetHistory(int count)
		{
			try
			{
				updating = true;

				History his = history[hisIndex];
				// Undo restores the part the undone step changed, as the nearest earlier step of
				// that kind left it (entry 0 holds every part); redo applies the entry it reaches.
				HisAction action = count < 0 ? history[hisIndex + 1].action : his.action;
				// Example: entries 0 (everything), 1 LAYOUT, 2 PLOTTER, 3 LAYOUT, undoing from 3
				// to 2. The action is LAYOUT, the loop steps from entry 2 to entry 1 and stops, so
				// the colors come from entry 1. The i > 0 bound ends the search at entry 0 when no
				// earlier entry matches.
				for (int i = hisIndex; count < 0 && i > 0 && his.action != action; i--)
				{
					his = history[i - 1];
				}

				// At index 0 every part is restored, and a single RefreshPlotter at the end
				// replaces the per-part redraws.
				if (hisIndex == 0 || action == HisAction.LAYOUT)
				{
					History layout = his;

                    // The values are copied into the existing colors array because SetColor and
                    // RefreshPlotter use that same array. layout.colors must be at least as long
                    // as colors.
                    if (layout.colors != null)
					{
                        for (int i = 0; i < colors.Length; i++)
						{
                            colors[i] = layout.colors[i];
						}

                        UpdateControls();

                        if (hisIndex != 0)
						{
                            RefreshPlotter();
						}
					}
				}

                if (hisIndex == 0 || action == HisAction.PLOTTER)
				{
					// A range whose x ends or y ends are equal is not applied, and the current
					// scale stays.
					if (his.startX != his.endX && his.startY != his.endY)
					{
                        expPlotter.SetScale(his);

                        if (hisIndex != 0)
						{
                            expPlotter.Invalidate();
						}
					}
				}

                if (hisIndex == 0 || action == HisAction.EXPRESSIONS)
				{
					if (his.expressions != null && his.expressions_checked != null)
					{
						// expressions and expressions_checked are parallel arrays; the list is
						// rebuilt with each entry's stored check state.
						listFunctions.Items.Clear();
						for (int i = 0; i < his.expressions.Length; i++)
						{
							listFunctions.Items.Add(his.expressions[i], his.expressions_checked[i]);
						}

                        updating = false;

                        if (hisIndex != 0)
						{
                            RefreshPlotter();
						}
					}
				}

                if (hisIndex == 0)
				{
                    RefreshPlotter();
				}
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}

			updating = false;
		}

		/// <summary>
		/// Clears updateHistory first, so a pending request from ItemCheck is used up even when
		/// updating makes this call return early. Each call records one snapshot of the part named
		/// by action in the slot after hisIndex. The empty catch means a failure here leaves the
		/// history as far as it got, without a message.
		/// </summary>
		public void UpdateHistory(HisAction action)
		{
            updateHistory = false;

            if (updating)
			{
				return;
			}

			try
			{
                hisIndex++;

                // Full history: with hisIndex at MAX_HIS - 1, the new index would be MAX_HIS.
                // Entry 0 is disposed, entries 1 to MAX_HIS - 1 move down one slot, and the new
                // snapshot overwrites the last slot.
                if (hisIndex == MAX_HIS)
				{
                    hisIndex = MAX_HIS - 1;

                    if (history[0] != null)
                    {
                        history[0].Dispose();
                        history[0] = null;
                    }

                    for (int i = 1; i < MAX_HIS; i++)
                    {
                        history[i - 1] = history[i];
                    }
				}
				else
				{
                    // Otherwise every entry from the new index onward is disposed, which drops the
                    // redo branch that an earlier undo left.
                    for (int i = hisIndex; i < MAX_HIS; i++)
                    {
                        if (history[i] != null)
                        {
                            history[i].Dispose();
                            history[i] = null;
                        }
                    }
				}

				// Each entry holds only its own part: the color array, the plotter's x and y
				// range, or the list contents.
				if (action == HisAction.LAYOUT)
				{
					history[hisIndex] = new History(colors);
				}
				else if (action == HisAction.PLOTTER)
				{
                    history[hisIndex] = new History(expPlotter.StartX, expPlotter.EndX, expPlotter.StartY, expPlotter.EndY);
				}
				else if (action == HisAction.EXPRESSIONS)
				{
					history[hisIndex] = new History(listFunctions);
				}

                btnUndo.Enabled = hisIndex > 0;
                btnRedo.Enabled = hisIndex < MAX_HIS - 1 && history[hisIndex + 1] != null;
			}
			catch
			{
			}
		}

        /// <summary>
        /// Both refresh commands only arm the timer; the redraw happens on the next tick.
        /// </summary>
        private void menuRefresh_Click(object sender, EventArgs e)
        {
            SetTimer();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            SetTimer();
        }

        private void menuUndo_Click(object sender, EventArgs e)
        {
            Back(-1);
        }

        private void menuRedo_Click(object sender, EventArgs e)
        {
            Back(1);
        }

        private void btnUndo_Click(object sender, EventArgs e)
        {
            Back(-1);
        }

        private void btnRedo_Click(object sender, EventArgs e)
        {
            Back(1);
        }

        /// <summary>
        /// Spaces are removed before anything else. Selecting the last item raises
        /// SelectedIndexChanged whenever the index changes, which copies that item back into the
        /// box that AddExpression has just emptied. History and the timer run even if the user
        /// declined to add an expression that was not recognised.
        /// </summary>
        private void AddToList()
		{
			try
			{
                this.txtExpression.Text = this.txtExpression.Text.Replace(" ", "");

                if (this.txtExpression.Text.Length > 0)
                {
                    AddExpression();
                    this.listFunctions.SelectedIndex = this.listFunctions.Items.Count - 1;
                    this.listFunctions.Refresh();

                    UpdateHistory(HisAction.EXPRESSIONS);
                    this.SetTimer();
                }
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

        private void menuFunctionsClearList_Click(object sender, EventArgs e)
        {
            ClearList();
        }

		private void btnClearList_Click(object sender, EventArgs e)
		{
			ClearList();
		}

        private void menuRemove_Click(object sender, EventArgs e)
        {
            Remove();
        }

        private void btnRemove_Click(object sender, EventArgs e)
		{
			Remove();
		}

        private void menuCheckAll_Click(object sender, EventArgs e)
        {
            CheckAll();
        }

		private void btnCheckAll_Click(object sender, EventArgs e)
		{
			CheckAll();
		}

        private void menuUncheckAll_Click(object sender, EventArgs e)
        {
            UncheckAll();
        }

		private void btnUncheckAll_Click(object sender, EventArgs e)
		{
			UncheckAll();
		}

        private void menuExamples_Click(object sender, EventArgs e)
        {
            Examples();
        }

		private void btnExamples_Click(object sender, EventArgs e)
		{
			Examples();
		}

		private void ClearList()
		{
			try
			{
				listFunctions.Items.Clear();

                UpdateHistory(HisAction.EXPRESSIONS);
                SetTimer();
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		/// <summary>
		/// Example: with three items and index 2 selected, the removal leaves a count of 2, so i
		/// becomes 1 and the new last item is selected. Removing the only item takes i from 0 to
		/// -1, and nothing is selected.
		/// </summary>
		private void Remove()
		{
			try
			{
				int i = listFunctions.SelectedIndex;

				this.listFunctions.Items.Remove(this.listFunctions.SelectedItem);

				if (i == listFunctions.Items.Count)
				{
					i--;
				}
				if (i != -1)
				{
					listFunctions.SelectedIndex = i;
				}

                UpdateHistory(HisAction.EXPRESSIONS);
                SetTimer();
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		/// <summary>
		/// While updating is set, listFunctions_ItemCheck returns early for each item, so the whole
		/// operation makes one history entry and one refresh.
		/// </summary>
		private void CheckAll()
		{
			try
			{
				updating = true;

				for (int i = 0; i < this.listFunctions.Items.Count; i++)
				{
					this.listFunctions.SetItemChecked(i, true);
				}

                updating = false;

                UpdateHistory(HisAction.EXPRESSIONS);
                SetTimer();
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		private void UncheckAll()
		{
			try
			{
				updating = true;

				for (int i = 0; i < this.listFunctions.Items.Count; i++)
				{
					this.listFunctions.SetItemChecked(i, false);
				}

                updating = false;

                UpdateHistory(HisAction.EXPRESSIONS);
                SetTimer();
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		/// <summary>
		/// Replaces the list with displayFunctions. The constants pi, e and deg, and names already
		/// containing x, stay as they are; all others get "(x)" added, so "sin" becomes "sin(x)".
		/// Only "x^2" is checked. updating is cleared after the catch, so an error does not leave
		/// it set.
		/// </summary>
		private void Examples()
		{
			try
			{
				this.updating = true;

				this.listFunctions.Items.Clear();

                for (int i = 0; i < displayFunctions.Length; i++)
                {
                    string s = displayFunctions[i];
                    this.listFunctions.Items.Add(s + ((s == "pi" || s == "e" || s == "deg" || s.Contains("x")) ? "" : "(x)"), s == "x^2");
                }
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}

			this.updating = false;

            UpdateHistory(HisAction.EXPRESSIONS);
            SetTimer();
		}

		private void txtExpression_KeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				if (e.KeyChar == '\r' && this.txtExpression.Text.Length > 0)
				{
					// As the = key: it also repaints the list, whose new check mark Mono does not draw otherwise.
					AddToList();
				}

				// A letter typed right after a digit becomes "*" plus the letter, so "2" followed
				// by x gives "2*x" with the caret after the x. Handled stops the control from
				// inserting the key a second time.
				if (char.IsLetter(e.KeyChar))
				{
					int selectIndex = txtExpression.SelectionStart;

					if (selectIndex > 0)
					{
						if (char.IsDigit(txtExpression.Text[selectIndex - 1]))
						{
							txtExpression.Text = txtExpression.Text.Insert(selectIndex, "*" + e.KeyChar.ToString());
							selectIndex += 2;
							txtExpression.SelectionStart = selectIndex;
							e.Handled = true;
						}
						else
						{
							// Otherwise the run of letters before the caret, plus the new key, is
							// tested as a function name; a match inserts the key and "(", so "si"
							// followed by n can become "sin(".
							string str = string.Empty;
							int j = selectIndex - 1;
							while (j >= 0)
							{
								if (!char.IsLetter(txtExpression.Text[j]))
								{
									break;
								}
								j--;
							}
							// j returns to the first letter of the run. If the character before
							// the caret is not a letter, the run is empty and str stays empty, so
							// only a letter that follows other letters can complete a name.
							j++;
							if (j < selectIndex)
							{
                                str = this.txtExpression.Text.Substring(j, selectIndex - j) + e.KeyChar.ToString();
							}
							if (this.IsFunction(str))
							{
								this.txtExpression.Text = this.txtExpression.Text.Insert(selectIndex, e.KeyChar.ToString() + "(");
								selectIndex += 2;
								this.txtExpression.SelectionStart = selectIndex;
								e.Handled = true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		/// <summary>
		/// Selecting a list item copies its text into the box for editing.
		/// </summary>
		private void listFunctions_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.listFunctions.SelectedIndex != -1)
			{
				this.txtExpression.Text = this.listFunctions.Items[this.listFunctions.SelectedIndex].ToString();
			}
		}

		/// <summary>
		/// Rebuilds the box one character at a time and colors each character by its bracket depth.
		/// '(' raises the depth before it is colored and ')' lowers it after, so a pair shares a
		/// color. In "sin(x)", "sin" is black and "(x)" is blue. Depth 8 wraps back to black, and a
		/// surplus ')' stays at depth 0. Select(i, 1) matches text positions because the box was
		/// emptied first.
		/// </summary>
		private void WriteText(string text)
		{
			try
			{
				Color[] colors = new Color[]{Color.Black, Color.Blue, Color.Green, Color.Red, Color.Lime, Color.Cyan, Color.Magenta, Color.Yellow};

				int index = 0;

				txtExpression.Text = "";

				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] == '(')
					{
						index++;

						if (index == colors.Length) index = 0;
					}

					txtExpression.AppendText(text[i].ToString());

					txtExpression.Select(i, 1);
             txtExpression.SelectionColor = colors[index];

					if (text[i] == ')')
					{
						index--;

						if (index < 0) index = 0;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A case-insensitive exact match in strFunctions counts only when no other entry starts
		/// with the same text. If both "ab" and "abc" were listed, "ab" would return false, and a
		/// name listed twice also returns false.
		/// </summary>
		private bool IsFunction(string text)
		{
			int index = -1;

			string s = text.ToLower();

			for (int i = 0; i < strFunctions.Length; i++)
			{
				if (strFunctions[i].ToLower() == s)
				{
					index = i;
					break;
				}
			}

			if (index == -1)
			{
				return false;
			}

			for (int i = 0; i < strFunctions.Length; i++)
			{
				if (i != index && strFunctions[i].ToLower().StartsWith(s))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// A trailing "(" gets "x)" added, so "sin(" becomes "sin(x)", and then missing ')' are
		/// appended. If the user declines to add an expression that was not recognised, it stays in
		/// the box; otherwise it is added checked and the box is emptied.
		/// </summary>
		private void AddExpression()
		{
			string exp = txtExpression.Text.Replace(" ", "");
			if (exp.EndsWith("("))
			{
				exp += "x)";
			}

			txtExpression.Text = CompleteParenthesis(exp);

			if (txtExpression.Text.Length > 0)
			{
				string expString = txtExpression.Text;

				if (!new Expression(expString).IsValid)
				{
					if (MyMsgBox.AskYesNo(this, LP.Text(staticVariables.language, LanguageItem.WarningNotFullyRecognized), staticVariables) == DialogResult.No)
					{
						return;
					}
				}

				listFunctions.Items.Add(expString, true);
				txtExpression.Text = string.Empty;
			}
		}

		/// <summary>
		/// Only the counts are compared, not the order. "sin(cos(x" has 2 '(' and 0 ')' and becomes
		/// "sin(cos(x))". A surplus of ')' gives a width below the length, and PadRight then
		/// returns the text unchanged; the width can never be negative because count2 is at most
		/// the length.
		/// </summary>
		private string CompleteParenthesis(string exp)
		{
			int count1 = 0;
			int count2 = 0;

			for (int i = 0; i < exp.Length; i++)
			{
				if (exp[i] == '(')
				{
					count1++;
				}
				else if (exp[i] == ')')
				{
					count2++;
				}
			}

			exp = exp.PadRight(exp.Length + count1 - count2, ')');
			return exp;
		}

		/// <summary>
		/// Does nothing while updating. Calls made before the next tick lead to a single
		/// RefreshPlotter, which disables the timer again.
		/// </summary>
		private void SetTimer()
		{
			if (updating)
			{
				return;
			}

			timerRefresh.Enabled = true; // restart timer
		}

		private void timerRefresh_Tick(object sender, System.EventArgs e)
		{
			RefreshPlotter();
		}

		/// <summary>
		/// Copies the view options and colors from the controls into the plotter, then rebuilds its
		/// expressions from the checked items. The previous cursor is restored at the end.
		/// </summary>
		private void RefreshPlotter()
		{
			Cursor cursor = this.Cursor;

			try
			{
				this.Cursor = Cursors.WaitCursor;
				timerRefresh.Enabled = false;

				expPlotter.Grid = this.btnViewGrid.Checked;
				expPlotter.Axes = this.btnViewAxes.Checked;
				expPlotter.MultiplesOfPi = this.btnMultiplesOfPi.Checked;
				expPlotter.Labels = this.btnViewLabels.Checked;
				expPlotter.Legend = this.btnViewLegend.Checked;
				expPlotter.Derivative = this.btnViewDerivative.Checked;
                expPlotter.MaintainAspectRatio = this.chkMaintainAspectRatio.Checked;
                expPlotter.PenWidth = (int)this.penWidth.Value;
                expPlotter.AutoAxesColor = this.chkAutoAxesColor.Checked;
                expPlotter.Dash = this.chkDashes.Checked;
                expPlotter.BackgroundColor = this.btnBackgroundColor.BackColor;
                expPlotter.ColorXYAxes = this.btnColorXYAxes.BackColor;
                expPlotter.GridColor = this.btnViewGridColor.BackColor;
                expPlotter.FontColor = this.btnFontColor.BackColor;

				expPlotter.RemoveAllExpressions();
				
				int index = -1;
				int count = 0;
				for (int i=0; i < listFunctions.Items.Count; i++)
				{
					if (listFunctions.CheckedIndices.Contains(i))
					{
						// Colors go by checked order, not list position: the nth checked item gets
						// colors[n % COLOR_LENGTH].
						expPlotter.AddExpression(new Expression((string)listFunctions.Items[i]), colors[count % COLOR_LENGTH], true);

						// The title shows the selected item if it is checked, otherwise the first
						// checked item. With items 1 and 3 checked, selecting 3 shows item 3, and
						// selecting the unchecked item 2 shows item 1.
						if (index == -1 || listFunctions.SelectedIndex == i)
						{
							index = i;
						}

						count++;
					}
				}

                if (index == -1)
                {
                    Text = "Pribero Graphing 3.0";
                }
                else
                {
					Text = "Pribero Graphing 3.0 - " + listFunctions.Items[index].ToString();
                }

				expPlotter.Invalidate();
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}

			// ItemCheck fires before the check state changes, so the snapshot requested there is
			// taken here, after the tick, when the list holds the new state.
			if (updateHistory)
			{
                UpdateHistory(HisAction.EXPRESSIONS);
			}

			this.Cursor = cursor;
		}

		/// <summary>
		/// Bulk operations set updating and record their own history, so their item changes are
		/// ignored here. A single user check only flags updateHistory for RefreshPlotter.
		/// </summary>
		private void listFunctions_ItemCheck(object sender, ItemCheckEventArgs e)
		{
            if (updating)
			{
				return;
			}

            updateHistory = true;
            SetTimer();
		}

        private void penWidth_ValueChanged(object sender, EventArgs e)
        {
            SetTimer();
        }

		private void ExpText(string text)
		{
			ExpText(text, true);
		}

		/// <summary>
		/// Appends text to the box and adds implied operators. In an empty box, a leading '/', '*',
		/// '+', '^' or '%' gets an "x" in front ("^2" becomes "x^2") and a leading "." gets a "0".
		/// When checkExpression is true, a digit after a letter or ')' gets "*" in front ("x" then
		/// "2" gives "x*2"), while a digit after a digit joins the number. Any other text after a
		/// letter, digit or ')' also gets "*" ("2" then "sin(" gives "2*sin(").
		/// </summary>
		private void ExpText(string text, bool checkExpression)
		{
			if (text.Length == 0)
			{
				return;
			}

			try
			{
                string newText = text;

                string oldText = txtExpression.Text;

				if (oldText.Length == 0)
				{
                    string s = text.Substring(0, 1);
                    if ("/*+^%".Contains(s))
					{
						newText = "x" + text;
					}
					else if (s == ".")
					{
						newText = "0" + text;
					}
				}
				else if (checkExpression)
				{
                    char oldChar = oldText[oldText.Length - 1];

                    if (char.IsDigit(text[0]))
					{
                        if (!char.IsDigit(oldChar) && (char.IsLetterOrDigit(oldChar) || oldChar == ')'))
						{
							newText = "*" + text;
						}
					}
                    else if (char.IsLetterOrDigit(oldChar) || oldChar == ')')
					{
						newText = "*" + text;
					}
				}

				txtExpression.Text = txtExpression.Text + newText;
				txtExpression.SelectionStart = txtExpression.TextLength;
				txtExpression.Focus();
			}
			catch (Exception ex)
			{
                MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		private void btnClear_Click(object sender, EventArgs e)
		{
			txtExpression.Text = "";
		}

		private void btnEquals_Click(object sender, EventArgs e)
		{
			AddToList();
		}

		/// <summary>
		/// Digit, x, function and constant buttons use the implied-multiplication checks.
		/// </summary>
		private void btnDec0_Click(object sender, EventArgs e)
		{
			ExpText("0");
		}

		private void btnDec1_Click(object sender, EventArgs e)
		{
			ExpText("1");
		}

		private void btnDec2_Click(object sender, EventArgs e)
		{
			ExpText("2");
		}

		private void btnDec3_Click(object sender, EventArgs e)
		{
			ExpText("3");
		}

		private void btnDec4_Click(object sender, EventArgs e)
		{
			ExpText("4");
		}

		private void btnDec5_Click(object sender, EventArgs e)
		{
			ExpText("5");
		}

		private void btnDec6_Click(object sender, EventArgs e)
		{
			ExpText("6");
		}

		private void btnDec7_Click(object sender, EventArgs e)
		{
			ExpText("7");
		}

		private void btnDec8_Click(object sender, EventArgs e)
		{
			ExpText("8");
		}

		private void btnDec9_Click(object sender, EventArgs e)
		{
			ExpText("9");
		}

		private void btnX_Click(object sender, EventArgs e)
		{
			ExpText("x");
		}

		/// <summary>
		/// Operator, bracket and point buttons pass false and are appended as they are, apart from
		/// the empty-box rules.
		/// </summary>
		private void btnDivision_Click(object sender, EventArgs e)
		{
			ExpText("/", false);
		}

		private void btnMultiply_Click(object sender, EventArgs e)
		{
			ExpText("*", false);
		}

		private void btnMinus_Click(object sender, EventArgs e)
		{
			ExpText("-", false);
		}

		private void btnPlus_Click(object sender, EventArgs e)
		{
			ExpText("+", false);
		}

		private void btnMod_Click(object sender, EventArgs e)
		{
			ExpText("%", false);
		}

		private void btnPow_Click(object sender, EventArgs e)
		{
            ExpText("^", false);
		}

		private void btnXX_Click(object sender, EventArgs e)
		{
			ExpText("^2", false);
		}

		private void btnXXX_Click(object sender, EventArgs e)
		{
			ExpText("^3", false);
		}

		private void btnLeftParenthesis_Click(object sender, EventArgs e)
		{
			ExpText("(", false);
		}

		private void btnRightParenthesis_Click(object sender, EventArgs e)
		{
			ExpText(")", false);
		}

		private void btnPoint_Click(object sender, EventArgs e)
		{
			ExpText(".", false);
		}

		private void btnSqrt_Click(object sender, EventArgs e)
		{
			ExpText("sqrt(");
		}

		private void btnExp_Click(object sender, EventArgs e)
		{
			ExpText("exp(");
		}

		private void btnLn_Click(object sender, EventArgs e)
		{
			ExpText("ln(");
		}

		private void btnLog_Click(object sender, EventArgs e)
		{
			ExpText("log(");
		}

		private void btnSin_Click(object sender, EventArgs e)
		{
			ExpText("sin(");
		}

		private void btnCos_Click(object sender, EventArgs e)
		{
			ExpText("cos(");
		}

		private void btnTan_Click(object sender, EventArgs e)
		{
			ExpText("tan(");
		}

		private void btnAsin_Click(object sender, EventArgs e)
		{
			ExpText("arcsin(");
		}

		private void btnAcos_Click(object sender, EventArgs e)
		{
			ExpText("arccos(");
		}

		private void btnAtan_Click(object sender, EventArgs e)
		{
			ExpText("arctan(");
		}

		private void btnPi_Click(object sender, EventArgs e)
		{
			ExpText("pi");
		}

		private void btnE_Click(object sender, EventArgs e)
		{
			ExpText("e");
		}

        /// <summary>
        /// One color picker is created and reused. On OK the button's BackColor and slot index of
        /// colors both take the new color, and a LAYOUT history entry records the whole array;
        /// Cancel leaves both unchanged.
        /// </summary>
        private void SetColor(int index, MyButtonBase button)
        {
            try
            {
                if (ColorPickerForm == null)
                {
                    ColorPickerForm = new ColorPickerForm(button.BackColor, staticVariables);
                }
                else
                {
                    ColorPickerForm.Init(staticVariables);
                    ColorPickerForm.PrimaryColor = button.BackColor;
                }

                if (ColorPickerForm.ShowDialog() == DialogResult.OK)
                {
                    button.BackColor = ColorPickerForm.PrimaryColor;
                    colors[index] = ColorPickerForm.PrimaryColor;

                    UpdateHistory(HisAction.LAYOUT);
                    SetTimer();
                }
            }
            catch (Exception ex)
            {
                MyMsgBox.ErrorBox(this, ex, staticVariables);
            }
        }

        private void btnColor1_Click(object sender, EventArgs e)
        {
            SetColor(0, btnColor1);
        }

        private void btnColor2_Click(object sender, EventArgs e)
        {
            SetColor(1, btnColor2);
        }

        private void btnColor3_Click(object sender, EventArgs e)
        {
            SetColor(2, btnColor3);
        }

        private void btnColor4_Click(object sender, EventArgs e)
        {
            SetColor(3, btnColor4);
        }

        private void btnColor5_Click(object sender, EventArgs e)
        {
            SetColor(4, btnColor5);
        }

        private void btnColor6_Click(object sender, EventArgs e)
        {
            SetColor(5, btnColor6);
        }

        private void btnColor7_Click(object sender, EventArgs e)
        {
            SetColor(6, btnColor7);
        }

        private void btnColor8_Click(object sender, EventArgs e)
        {
            SetColor(7, btnColor8);
        }

        private void btnColor9_Click(object sender, EventArgs e)
        {
            SetColor(8, btnColor9);
        }

        private void btnColor10_Click(object sender, EventArgs e)
        {
            SetColor(9, btnColor10);
        }

        /// <summary>
        /// Background, axes and grid use the three slots starting at COLOR_LENGTH, after the graph
        /// colors, so layout history covers them too. RefreshPlotter reads these three from the
        /// buttons' BackColor.
        /// </summary>
        private void btnBackgroundColor_Click(object sender, EventArgs e)
        {
            SetColor(COLOR_LENGTH, btnBackgroundColor);
        }

        private void btnColorXYAxes_Click(object sender, EventArgs e)
        {
            SetColor(COLOR_LENGTH + 1, btnColorXYAxes);
        }

        private void btnViewGridColor_Click(object sender, EventArgs e)
        {
            SetColor(COLOR_LENGTH + 2, btnViewGridColor);
        }
	}
}
