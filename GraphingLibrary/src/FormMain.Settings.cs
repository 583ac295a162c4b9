/*
 * Settings, printing, help, language and appearance handling for the main graphing form.
 * LoadSettings copies stored values into the controls, the colors array and the plotter, and
 * SaveSettings writes them back under the same keys when the form closes. DefaultValues and
 * UpdateControls reset the appearance and push colors onto the color buttons. The updating flag is
 * shared across these methods: while it is set, handlers that test it ignore control changes made
 * by code. The page setup, preview and print dialogs all work on one printDocument, whose
 * PrintPage handler draws the plotter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using RenleZa;
using RenleZa.Controls;

namespace GraphingLibrary
{
	public partial class FormMain : ToolTipForm
	{
		void btnFontColor_Click(object sender, EventArgs e)
		{
			// Passes the font color slot. UpdateControls places background, axes, grid and font
			// colors at COLOR_LENGTH through COLOR_LENGTH + 3, after the graph colors.
			SetColor(COLOR_LENGTH + 3,btnFontColor);
		}
		void chkAutoAxesColor_CheckedChanged(object sender, EventArgs e)
		{
			expPlotter.AutoAxesColor = chkAutoAxesColor.Checked;
			// Invalidate makes the plotter repaint with the new setting; without it the change
			// would only appear at the next repaint.
			expPlotter.Invalidate();
		}

		void chkDashes_CheckedChanged(object sender, EventArgs e)
		{
			expPlotter.Dash = chkDashes.Checked;
			expPlotter.Invalidate();
		}


		void menuAbout_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A new dialog is built for each click and disposed once it closes, and the field
				// is cleared so it does not point at a disposed form.
				formAbout = new FormAbout(staticVariables);
				formAbout.Loading = "";
				formAbout.ShowDialog();
				formAbout.Dispose();
				formAbout = null;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		void menuHelpHelp_Click(object sender, System.EventArgs e)
		{
			ShowHelp();
		}


		void btnHelp_Click(object sender, System.EventArgs e)
		{
			ShowHelp();
		}

		public static void ShowHelp(EffectType effectType = EffectType.EFFECT_GRAPHING)
		{
			string sFilename;

			// Builds Graphing/Help/help plus the current language value plus .htm under the
			// program folder, or the English help0.htm where that language has no page. The file is
			// then opened by its associated program.
			sFilename = System.IO.Path.Combine(Application.StartupPath, "Graphing", "Help", "help"
				+ staticVariables.language.ToString() + ".htm");
			// For example, with a language value of 3 the first path ends in help3.htm; if that
			// file is absent, help0.htm is used instead.
			if (!System.IO.File.Exists(sFilename)) sFilename = System.IO.Path.Combine(Application.StartupPath, "Graphing", "Help", "help0.htm");

			Utility.StartProcess(sFilename);
		}

		void menuExit_Click(object sender, System.EventArgs e)
		{ 
			Close();
		}

		void menuPageSetup_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Page setup edits the same printDocument that preview and print use, so margins
				// chosen here become the MarginBounds seen in printDocument_PrintPage.
				pageSetupDialog.Document = printDocument;
				pageSetupDialog.ShowDialog();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBox(this,  ex, LanguageItem.ERROR_UNABLE_TO_OPEN_PAGE_SETUP_DIALOG, staticVariables);
			}
		}

		void menuPrintPreview_Click(object sender, System.EventArgs e)
		{
			try
			{
				printPreviewDialog.Icon = Settings.ICON_PRINT_PREVIEW;
				printPreviewDialog.Document = printDocument;
				// The preview window is placed at the screen's top-left corner and sized 800 by
				// 600 before it is shown.
				printPreviewDialog.SetBounds(0,0,800,600);
				printPreviewDialog.ShowDialog();
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBox(this, ex, LanguageItem.ERROR_UNABLE_TO_OPEN_PAGE_SETUP_DIALOG, staticVariables);
			}
		}


		void menuPrint_Click(object sender, System.EventArgs e)
		{
			Print();
		}

		void btnPrint_Click(object sender, System.EventArgs e)
		{
			Print();
		}

		private void Print()
		{
			try
			{
				printDialog.Document = printDocument;
				// UseEXDialog asks for the newer-style system print dialog.
				printDialog.UseEXDialog = true;

				// Printing starts only when the user confirms; cancelling the dialog does nothing.
				if( printDialog.ShowDialog() == DialogResult.OK )
				{
					printDocument.Print();
				}
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
			// The whole graph goes on one page, so the job ends after this page. The flag is set
			// before the try so a drawing error still ends the job.
			e.HasMorePages = false;

			try
			{
				Graphics g = e.Graphics;
				// MarginBounds is the printable area inside the page margins, so the graph is
				// drawn to fit that rectangle.
				Rectangle pageBounds = e.MarginBounds;

				expPlotter.Draw(g,pageBounds, true);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
		}

		#region Main Control Events
		/// <summary>
		/// Resets the appearance values to the same fallbacks LoadSettings uses, records a layout
		/// history entry, and then refreshes the color buttons. The expression list, dock side and
		/// view toggles are left as they are.
		/// </summary>
		private void DefaultValues()
		{
			// DEFAULT_COLORS needs at least as many entries as colors, or this loop throws.
			for (int i = 0; i < colors.Length; i++)
			{
				this.colors[i] = DEFAULT_COLORS[i];
			}

			penWidth.Value = 2;
			chkAutoAxesColor.Checked = false;
			chkDashes.Checked = true;
			expPlotter.FontStyle = Fonts.GetFont("Arial",8);

			UpdateHistory(HisAction.LAYOUT);
			UpdateControls();
		}
		/// <summary>
		/// Copies the colors array onto the button backgrounds. The previous updating value is
		/// saved and restored, so a caller that already set the flag keeps it, and handlers that
		/// test it ignore these changes.
		/// </summary>
		private void UpdateControls()
		{
			bool bTemp = updating;
			updating = true;

			try
			{
				// Slots 0 to 9 are the graph colors, so colors needs at least COLOR_LENGTH + 4
				// entries; an index error is caught and reported below.
				this.btnColor1.BackColor = colors[0];
				this.btnColor2.BackColor = colors[1];
				this.btnColor3.BackColor = colors[2];
				this.btnColor4.BackColor = colors[3];
				this.btnColor5.BackColor = colors[4];
				this.btnColor6.BackColor = colors[5];
				this.btnColor7.BackColor = colors[6];
				this.btnColor8.BackColor = colors[7];
				this.btnColor9.BackColor = colors[8];
				this.btnColor10.BackColor = colors[9];
				this.btnBackgroundColor.BackColor = colors[COLOR_LENGTH];
				this.btnColorXYAxes.BackColor = colors[COLOR_LENGTH + 1];
				this.btnViewGridColor.BackColor = colors[COLOR_LENGTH + 2];
				this.btnFontColor.BackColor = colors[COLOR_LENGTH + 3];
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBox(this, ex, staticVariables);
			}
			// The flag is restored outside the try, so it returns to its earlier value even after
			// an error.
			updating = bTemp;
		}
		/// <summary>
		/// Each value is read with a fallback, so a missing key gives the default. Key names must
		/// match SaveSettings exactly; renaming a key in one method but not the other loses that
		/// setting.
		/// </summary>
		private void LoadSettings()
		{
			// Any exception stops the load at that point, and every setting after the failing line
			// keeps its current value.
			try
			{
				this.txtExpression.Text = settings.GetString("Expression","");
				listFunctions.Items.Clear();
				int length = settings.GetInt32("ExpressionCount",0);

				// List entries are stored as Expression0 up to Expression(count-1), separate from
				// the plain Expression key that holds the text box. Empty entries are skipped, so
				// the list can end up shorter than the stored count.
				for (int i=0;i<length;i++)
				{
					string s = settings.GetString("Expression"+i.ToString(),"");
					// A missing checked flag defaults to true, so the entry is added as checked.
					bool b   = settings.GetBoolean("ExpressionChecked" + i.ToString(),true);
					if (s.Length > 0)
						listFunctions.Items.Add(s,b);
				}

				for (int i = 0; i < colors.Length; i++)
				{
					this.colors[i] = settings.GetColor("Color" + i.ToString(), DEFAULT_COLORS[i]);
				}

				penWidth.Value = settings.GetInt32("PenWidth",2);
				chkAutoAxesColor.Checked = settings.GetBoolean("AutoAxesColor",false);
				chkDashes.Checked = settings.GetBoolean("Dashes",true);

				expPlotter.FontStyle = Fonts.GetFont(
					settings.GetString("FontFamily","Arial"),
					settings.GetInt32("FontSize",8),
					Fonts.GetFontStyle(
						settings.GetBoolean("Bold",false),
						settings.GetBoolean("Italic",false),
						settings.GetBoolean("Underline",false),
						settings.GetBoolean("Strikeout",false)
					)
				);

				// True docks the panel left, and false or a missing key docks it right.
				panelLeft.Dock = settings.GetBoolean("DockLeft",true)?DockStyle.Left:DockStyle.Right;
				// Each chained assignment keeps a menu item and its toolbar button in the same
				// state.
				menuViewGrid.Checked = btnViewGrid.Checked = settings.GetBoolean("ViewGrid",true);
				menuViewAxes.Checked = btnViewAxes.Checked = settings.GetBoolean("ViewAxes",true);
				menuMultiplesOfPi.Checked = btnMultiplesOfPi.Checked = settings.GetBoolean("MultiplesOfPi",true);
				menuViewLabels.Checked = btnViewLabels.Checked = settings.GetBoolean("ViewLabels",true);
				menuViewLegend.Checked = btnViewLegend.Checked = settings.GetBoolean("ViewLegend",true);
				menuViewDerivative.Checked = btnViewDerivative.Checked = settings.GetBoolean("ViewDerivative",false);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
			}
		}

		private void SaveSettings()
		{
			try
			{
				settings.SetString("Expression",this.txtExpression.Text);
				// The count bounds the read loop in LoadSettings, so leftover keys from an
				// earlier, longer list are never read back.
				settings.SetInt32("ExpressionCount",listFunctions.Items.Count);
				for (int i=0; i<listFunctions.Items.Count;i++)
				{
					settings.SetString("Expression"+i.ToString(),listFunctions.Items[i].ToString());
					settings.SetBoolean("ExpressionChecked"+i.ToString(),
						listFunctions.CheckedIndices.Contains(i));
				}

				for (int i = 0; i < colors.Length; i++)
				{
					settings.SetColor("Color" + i.ToString(), colors[i]);
				}
				settings.SetInt32("PenWidth",(int)penWidth.Value);
				settings.SetBoolean("AutoAxesColor",chkAutoAxesColor.Checked);
				settings.SetBoolean("Dashes",chkDashes.Checked);
				// Any dock other than Left is saved as false and therefore reloads as Right.
				settings.SetBoolean("DockLeft",panelLeft.Dock == DockStyle.Left);

				// View flags are saved from the menu items only; LoadSettings sets each menu item
				// and its button from the same value.
				settings.SetBoolean("ViewGrid",menuViewGrid.Checked);
				settings.SetBoolean("ViewAxes",menuViewAxes.Checked);
				settings.SetBoolean("MultiplesOfPi",menuMultiplesOfPi.Checked);
				settings.SetBoolean("ViewLabels",menuViewLabels.Checked);
				settings.SetBoolean("ViewLegend",menuViewLegend.Checked);
				settings.SetBoolean("ViewDerivative",menuViewDerivative.Checked);

				Font f = expPlotter.FontStyle;
				settings.SetString("FontFamily",f.FontFamily.Name);
				// The size is cut to whole points, so a 9.75 point font is saved and reloaded as
				// 9.
				settings.SetInt32("FontSize",(int)f.SizeInPoints);
				settings.SetBoolean("Bold",f.Bold);
				settings.SetBoolean("Italic",f.Italic);
				settings.SetBoolean("Underline",f.Underline);
				settings.SetBoolean("Strikeout",f.Strikeout);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBoxDev(this, ex, staticVariables);
			}
		}

		private void btnFont_Click(object sender, EventArgs e)
		{
			try
			{
				FontDialog dlg = new FontDialog();
				// The dialog opens showing the plotter's current font.
				dlg.Font = expPlotter.FontStyle;

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					Font font = dlg.Font;

					// The plotter font is replaced only when the user confirms with OK; Cancel
					// leaves it unchanged.
					expPlotter.FontStyle = Fonts.GetFont(font.FontFamily.Name,font.Size,font.Style);
					SetTimer();
				}
				// The dialog is disposed after both OK and Cancel.
				dlg.Dispose();
				dlg = null;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBox(this,  ex, staticVariables);
			}
		}

		private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Settings are saved on every FormClosing, so session changes persist without an
			// explicit save. This happens even if another handler later cancels the close.
			SaveSettings();
		}

		private void expPlotter_ScaleChanged(object sender, EventArgs e)
		{
			// Setting updating stops the chkMaintainAspectRatio change below from feeding back
			// into the plotter. The flag is then reset to false rather than to its earlier value.
			updating = true;
			try
			{
				// Values are rounded to two decimals, so a start of -3.14159 is shown as -3.14.
				rangePanel.Text = "X:  [" + Math.Round(expPlotter.StartX, 2) + " - " + Math.Round(expPlotter.EndX, 2)
					+ "]    Y:  [" + Math.Round(expPlotter.StartY, 2) + " - " + Math.Round(expPlotter.EndY, 2) + "]";
				chkMaintainAspectRatio.Checked = expPlotter.MaintainAspectRatio;
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBox(this,  ex, staticVariables);
			}
			updating = false;
		}

		private void expPlotter_HistoryChanged(object sender, EventArgs e)
		{
			UpdateHistory(HisAction.PLOTTER);
		}

		private void chkMaintainAspectRatio_CheckedChanged(object sender, EventArgs e)
		{
			// Skips changes made by code, such as those in expPlotter_ScaleChanged, so only user
			// clicks reach the plotter.
			if (updating) return;

			expPlotter.MaintainAspectRatio = chkMaintainAspectRatio.Checked;
			expPlotter.Invalidate();
		}

		private void menuDefaultValues_Click(object sender, EventArgs e)
		{
			DefaultValues();
			SetTimer();
		}
		private void menuEnglish_Click(object sender, EventArgs e)
		{
			Language(LanguageType.LANGUAGE_ENGLISH, true);
		}

		private void menuFrench_Click(object sender, EventArgs e)
		{
			Language(LanguageType.LANGUAGE_FRENCH, true);
		}

		private void menuGerman_Click(object sender, EventArgs e)
		{
			Language(LanguageType.LANGUAGE_GERMAN, true);
		}

		private void menuSpanish_Click(object sender, EventArgs e)
		{
			Language(LanguageType.LANGUAGE_SPANISH, true);
		}

		private void menuItalian_Click(object sender, EventArgs e)
		{
			Language(LanguageType.LANGUAGE_ITALIAN, true);
		}

		private void menuPortuguese_Click(object sender, EventArgs e)
		{
			Language(LanguageType.LANGUAGE_PORTUGUESE, true);
		}

		private void menuRussian_Click(object sender, EventArgs e)
		{
			Language(LanguageType.LANGUAGE_RUSSIAN, true);
		}

		private void menuDutch_Click(object sender, EventArgs e)
		{
			Language(LanguageType.LANGUAGE_DUTCH, true);
		}

		private void menuPolish_Click(object sender, EventArgs e)
		{
			Language(LanguageType.LANGUAGE_POLISH, true);
		}

		/// <summary>
		/// With firstTime false, choosing the current language does nothing. Every menu handler
		/// passes true, so each click always re-applies the texts. The menu checks are set from the
		/// new value, so only the matching item is checked.
		/// </summary>
		private void Language(LanguageType lang, bool firstTime)
		{
			try
			{
				if ((staticVariables.languageType == lang)&&(!firstTime))
					return;

				staticVariables.languageType = lang;

				menuEnglish.Checked = staticVariables.languageType == LanguageType.LANGUAGE_ENGLISH;
				menuDutch.Checked   = staticVariables.languageType == LanguageType.LANGUAGE_DUTCH;
				menuGerman.Checked  = staticVariables.languageType == LanguageType.LANGUAGE_GERMAN;
				menuFrench.Checked  = staticVariables.languageType == LanguageType.LANGUAGE_FRENCH;
				menuSpanish.Checked = staticVariables.languageType == LanguageType.LANGUAGE_SPANISH;
				menuPortuguese.Checked = staticVariables.languageType == LanguageType.LANGUAGE_PORTUGUESE;
				menuItalian.Checked = staticVariables.languageType == LanguageType.LANGUAGE_ITALIAN;
				menuRussian.Checked = staticVariables.languageType == LanguageType.LANGUAGE_RUSSIAN;
				menuPolish.Checked = staticVariables.languageType == LanguageType.LANGUAGE_POLISH;

				// Refresh repaints the form at once, so the new check marks appear before the
				// slower relabeling below.
				Refresh();

				Cursor = Cursors.WaitCursor;

				// Persists staticVariables.language, not the enum value assigned above.
				settings.SetInt32("Language", staticVariables.language);
				LayoutHelper.SetLanguage(mainMenu,staticVariables);
				LayoutHelper.SetLanguage(toolStripMain,staticVariables);
				LayoutHelper.SetLanguage(toolStripFunctions,staticVariables);
				LP lp = new LP(staticVariables.language);
				chkMaintainAspectRatio.Text = lp.Text(LanguageItem.MAINTAIN_ASPECT_RATIO);
				lblLineWidth.Text = lp.Text(LanguageItem.LINE_WIDTH);
				lblBackground.Text = lp.Text(LanguageItem.BACKGROUND);
				lblXYAxes.Text = lp.Text(LanguageItem.XY_AXES);
				lblGrid.Text = lp.Text(LanguageItem.GRID);
				chkDashes.Text = lp.Text(LanguageItem.DASHES);
				lblFont.Text = lp.Text(LanguageItem.FONT);
				lblGraphColors.Text = lp.Text(LanguageItem.GRAPH_COLORS);
				commentPanel.Text = lp.Text(LanguageItem.GRAPHING_INSTRUCTIONS);
				tabFormulas.Text = lp.Name(EffectType.EFFECT_FORMULAS);
				tabProperties.Text = lp.Text(LanguageItem.PROPERTIES);
			}
			catch (Exception ex)
			{
				MyMsgBox.ErrorBox(this,  ex, staticVariables);
			}
			// The cursor is reset after the catch, so it returns to normal even when relabeling
			// fails.
			Cursor = Cursors.Default;
		}
		#endregion

		private void menuDockLeft_Click(object sender, EventArgs e)
		{
			// The new dock side is persisted by SaveSettings through the DockLeft key.
			panelLeft.Dock = DockStyle.Left;
		}

		private void menuDockRight_Click(object sender, EventArgs e)
		{
			panelLeft.Dock = DockStyle.Right;
		}

		private void picPlus_Click(object sender, EventArgs e)
		{
			AddToList();
		}

		protected override void Dispose(bool disposing)
		{
			// The designer components are disposed only on an explicit Dispose call, when
			// disposing is true, not during finalization.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
