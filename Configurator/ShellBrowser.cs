/*
 * Hosts a Jam.Shell.ShellListView in a WinForms user control that shows a folder's contents as
 * large thumbnails. Callers move it with NavigateTo and reach the list directly through
 * ShellListView, while the AddItem handler keeps entries named UserConfig or Plugins out of the
 * view.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace App.Dialogs
{
  public class ShellBrowser : UserControl
  {
    #region Private Members
    private string mInitialFolder;
    private Jam.Shell.ShellListView jamShellListView;
    private System.Windows.Forms.ImageList ilLarge;
    #endregion

    public ShellBrowser()
    {
      InitializeComponent();
    }

    public Jam.Shell.ShellListView ShellListView
    {
      get
      {
        return jamShellListView;
      }
    }

    #region Public Methods
    public void NavigateTo(string initialFolder)
    {
      mInitialFolder = initialFolder;
      // Any exception from setting Path is swallowed, and the view falls back to the desktop
      // special folder instead.
      try
      {
        jamShellListView.Path = initialFolder;
      }
      catch
      {
        jamShellListView.SpecialFolder = Jam.Shell.ShellFolder.Desktop;
      }

    }
    #endregion

    #region Private Events

    private void OnAddItem(object sender, Jam.Shell.AddItemEventArgs e)
    {
      // Only the last path segment is compared, with ordinal case-sensitive equality, so any file
      // or folder named exactly UserConfig or Plugins is rejected, while userconfig is still
      // shown.
      bool tIsUserConfigFolder = System.IO.Path.GetFileName(e.Item.FullPath) == "UserConfig";
      bool tIsPluginsFolder = System.IO.Path.GetFileName(e.Item.FullPath) == "Plugins";
      if (tIsUserConfigFolder == false && tIsPluginsFolder == false)
      {
        e.CanAdd = true;
      }
      else
      {
        e.CanAdd = false;
      }

    }
    #endregion

    #region Dispose
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // components owns the ilLarge image list; the hosted list view is a child control and is
      // released by base.Dispose.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Component Designer generated code

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.jamShellListView = new Jam.Shell.ShellListView();
      this.ilLarge = new System.Windows.Forms.ImageList(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.jamShellListView)).BeginInit();
      this.SuspendLayout();
      // 
      // jamShellListView
      // 
      this.jamShellListView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.jamShellListView.Filter = "";
      this.jamShellListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
      this.jamShellListView.FullRowSelect = true;
      this.jamShellListView.IsDropTarget = false;
      this.jamShellListView.LabelEdit = true;
      this.jamShellListView.Location = new System.Drawing.Point(0, 0);
      this.jamShellListView.Name = "jamShellListView";
      this.jamShellListView.Path = "";
      this.jamShellListView.ShowColorCompressed = System.Drawing.Color.Empty;
      this.jamShellListView.ShowColorEncrypted = System.Drawing.Color.Empty;
      this.jamShellListView.ShowFolders = false;
      this.jamShellListView.Size = new System.Drawing.Size(677, 378);
      this.jamShellListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
      this.jamShellListView.SpecialFolder = Jam.Shell.ShellFolder.Desktop;
      this.jamShellListView.TabIndex = 0;
      this.jamShellListView.ThumbnailBorderColor = System.Drawing.Color.LightGray;
      this.jamShellListView.Thumbnails = true;
      this.jamShellListView.ThumbnailSize = new System.Drawing.Size(96, 96);
      this.jamShellListView.UseCompatibleStateImageBehavior = false;
      this.jamShellListView.ViewState = Jam.Shell.ViewState.Large;
      this.jamShellListView.AddItem += new System.EventHandler<Jam.Shell.AddItemEventArgs>(this.OnAddItem);
      // 
      // ilLarge
      // 
      this.ilLarge.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.ilLarge.ImageSize = new System.Drawing.Size(48, 48);
      this.ilLarge.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // ShellBrowser
      // 
      this.AllowDrop = true;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.jamShellListView);
      this.DoubleBuffered = true;
      this.Name = "FileView";
      this.Size = new System.Drawing.Size(677, 378);
      ((System.ComponentModel.ISupportInitialize)(this.jamShellListView)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

  }
}
