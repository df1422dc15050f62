/*
 * A Windows Forms window that shows the logical drives as a folder tree on the left and, on the
 * right, a virtual-mode grid listing the files of the focused folder. On load, PrepareGrids builds
 * the columns, fills the tree with one node per drive and hooks the file grid's virtual-mode
 * callbacks. Focusing a folder replaces the shared FileListSource and resets the file grid. The
 * grid then asks for a row count and creates FileNode rows lazily by index. Both grids draw from
 * one static ImageList, which ShellHelper.GetFileIcon fills with shell icons and caches by system
 * icon index.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Data;

namespace Demo
{
	/// <summary>
	/// Summary description for folderBrowserFrm.
	/// </summary>
	public class folderBrowserFrm : System.Windows.Forms.Form
	{
		private JalveVex.Windows.Forms.FlyGrid foldersGrid;
		private System.Windows.Forms.Splitter splitter1;
		private JalveVex.Windows.Forms.FlyGrid fileListGrid;
		/// <summary>
		/// Holds the file list of the focused folder; the virtual-mode callbacks read it, and null
		/// makes the file grid show zero rows.
		/// </summary>
		private FileListSource fs = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public folderBrowserFrm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.foldersGrid = new JalveVex.Windows.Forms.FlyGrid();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.fileListGrid = new JalveVex.Windows.Forms.FlyGrid();
			((System.ComponentModel.ISupportInitialize)(this.foldersGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fileListGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// foldersGrid
			// 
			this.foldersGrid.BackColor = System.Drawing.Color.White;
			this.foldersGrid.Columns.Options = ((JalveVex.Windows.Forms.Grids.ColumnsOptions)(0));
			this.foldersGrid.Dock = System.Windows.Forms.DockStyle.Left;
			this.foldersGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.foldersGrid.Location = new System.Drawing.Point(0, 0);
			this.foldersGrid.Name = "foldersGrid";
			this.foldersGrid.Opacity = 1;
			this.foldersGrid.Options = JalveVex.Windows.Forms.Grids.GridOptions.Default;
			this.foldersGrid.Size = new System.Drawing.Size(200, 356);
			this.foldersGrid.TabIndex = 4;
			this.foldersGrid.NodeFocusChange += new JalveVex.Windows.Forms.NodeHandler(this.foldersGrid_NodeFocusChange);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(200, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(8, 356);
			this.splitter1.TabIndex = 5;
			this.splitter1.TabStop = false;
			// 
			// fileListGrid
			// 
			this.fileListGrid.BackColor = System.Drawing.Color.White;
			this.fileListGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileListGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.fileListGrid.Location = new System.Drawing.Point(208, 0);
			this.fileListGrid.Name = "fileListGrid";
			this.fileListGrid.Opacity = 1;
			this.fileListGrid.Options = JalveVex.Windows.Forms.Grids.GridOptions.Default;
			this.fileListGrid.Size = new System.Drawing.Size(528, 356);
			this.fileListGrid.TabIndex = 6;
			// 
			// folderBrowserFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(736, 356);
			this.Controls.Add(this.fileListGrid);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.foldersGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "folderBrowserFrm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "folderBrowserFrm";
			this.Load += new System.EventHandler(this.folderBrowserFrm_Load);
			((System.ComponentModel.ISupportInitialize)(this.foldersGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fileListGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region Shell Helper Class


		/// <summary>
		/// Turns a path into a position in the shared FileImages list by asking the shell for the
		/// path's small icon.
		/// </summary>
		internal class ShellHelper
		{
			/// <summary>
			/// The field layout and the fixed string sizes mirror the native structure, because its
			/// marshalled size is passed to SHGetFileInfo as cbSizeFileInfo.
			/// </summary>
			internal struct SHFILEINFO		// structure for getting shell info about the file/folder
			{
				internal IntPtr  hIcon;
				internal int     iIcon;
				internal uint    dwAttributes;

				[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
				internal string   szDisplayName;
				[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
				internal string   szTypeName;
			}

			internal const uint FILE_ATTRIBUTE_NORMAL   = 0x00000080;
			internal const uint FILE_ATTRIBUTE_DIRECTORY= 0x00000010;
			internal const uint SHGFI_ICON			    = 0x000000100;  // get icon
			internal const uint SHGFI_LARGEICON		    = 0x000000000;  // get large icon
			internal const uint SHGFI_SMALLICON		    = 0x000000001;  // get small icon
			internal const uint SHELLICONSIZE			= 4;  
			internal const uint SHGFI_USEFILEATTRIBUTES		= 0x000000010;     // use passed dwFileAttribute
			internal const uint SHGFI_LINKOVERLAY             = 0x000008000;      // add link overlay
			internal const uint SHGFI_ADDOVERLAYS             = 0x000000020;      // add overlays to icon if any required
			internal const uint SHGFI_SYSICONINDEX            = 0x000004000;      // get the index of icon in SHELL32.DLL's table of system icons

			/// <summary>
			/// Releases the icon handle that SHGetFileInfo hands back when SHGFI_ICON is requested;
			/// GetFileIcon calls it on both the cached and the new-icon paths.
			/// </summary>
			[DllImport("User32.dll")] 
			static extern int DestroyIcon(IntPtr hIcon); 

			[DllImport("shell32.dll")]
			internal static extern IntPtr SHGetFileInfo(string pszPath,uint dwFileAttributes,ref SHFILEINFO psfi,uint cbSizeFileInfo,uint uFlags);

			[Flags]
			private enum SHGetFileInfoConstants:int
			{
				SHGFI_ICON              = 0x000000100,     // get icon
				SHGFI_DISPLAYNAME       = 0x000000200,     // get display name
				SHGFI_TYPENAME          = 0x000000400,     // get type name
				SHGFI_ATTRIBUTES        = 0x000000800,     // get attributes
				SHGFI_ICONLOCATION      = 0x000001000,     // get icon location
				SHGFI_EXETYPE           = 0x000002000,     // return exe type
				SHGFI_SYSICONINDEX      = 0x000004000,     // get system icon index
				SHGFI_LINKOVERLAY       = 0x000008000,     // put a link overlay on icon
				SHGFI_SELECTED          = 0x000010000,     // show icon in selected state
				SHGFI_ATTR_SPECIFIED    = 0x000020000,     // get only specified attributes
				SHGFI_LARGEICON         = 0x000000000,     // get large icon
				SHGFI_SMALLICON         = 0x000000001,     // get small icon
				SHGFI_OPENICON          = 0x000000002,     // get open icon
				SHGFI_SHELLICONSIZE     = 0x000000004,     // get shell size icon   
				SHGFI_PIDL              = 0x000000008,     // pszPath is a pidl
				SHGFI_USEFILEATTRIBUTES = 0x000000010,     // use passed dwFileAttribute
				SHGFI_ADDOVERLAYS       = 0x000000020,     // apply the appropriate overlays
				SHGFI_OVERLAYINDEX      = 0x000000040      // Get the index of the overlay
			}
			/// <summary>
			/// Maps the shell's system icon index to a position in FileImages, so each distinct
			/// shell icon is added to the list only once.
			/// </summary>
			private static Hashtable imagesTbl = new Hashtable();
			private static ImageList images=null;
			/// <summary>
			/// Created on first use and shared by both grids; 32-bit depth keeps the icons' alpha
			/// channel.
			/// </summary>
			internal static ImageList FileImages
			{
				get
				{
					if(images==null)
					{
						images = new ImageList();
						images.ColorDepth = ColorDepth.Depth32Bit;
					}
					return images;
				}
			}
			[Flags]
			public enum ShellIconStateConstants
			{
				ShellIconStateNormal        = 0x000000000,
				ShellIconStateLinkOverlay   = 0x000008000,     // put a link overlay on icon
				ShellIconStateSelected      = 0x000010000,     
				ShellIconStateOpen          = 0x000000002,     // get open icon
				ShellIconAddOverlays        = 0x000000020,     // apply the appropriate overlays
			}

			/// <summary>
			/// Asks for a small icon with attributes 0 and without SHGFI_USEFILEATTRIBUTES, so the
			/// shell inspects the real path; returns -1 when SHGetFileInfo returns zero. Example:
			/// the first file reporting iIcon 70 is added at position 0 and 70→0 is stored; a later
			/// file also reporting 70 gets 0 back and its new handle is destroyed.
			/// </summary>
			public static int GetFileIcon(string fileName)
			{
				SHGetFileInfoConstants shfiFlags = SHGetFileInfoConstants.SHGFI_ICON | SHGetFileInfoConstants.SHGFI_SMALLICON;
				ShellIconStateConstants iconState = ShellIconStateConstants.ShellIconStateNormal;
				uint attributes = 0;

				SHFILEINFO shfi=new SHFILEINFO();
				uint SHFI_SIZE =(uint)Marshal.SizeOf(shfi.GetType());
		
				IntPtr hSuccess = SHGetFileInfo(fileName,attributes,ref shfi,SHFI_SIZE,(uint)shfiFlags|(uint)iconState  );
				if(!hSuccess.Equals(IntPtr.Zero))
				{
					int index = shfi.iIcon;
					if(imagesTbl.Contains(index))
					{
						DestroyIcon(shfi.hIcon);
						return (int)imagesTbl[index];
					}
					else
					{
						// The icon is cloned before its handle is destroyed on the next line, so
						// the image list keeps an icon that does not depend on that handle.
						Icon smallIcon = (System.Drawing.Icon.FromHandle(shfi.hIcon).Clone()) as Icon;
						DestroyIcon(shfi.hIcon);

						// Only the first icon added sets ImageSize, and the image list fits every
						// later image to that size.
						if(FileImages.Images.Count==0)
							FileImages.ImageSize = smallIcon.Size;
						FileImages.Images.Add(smallIcon);

						// The new image is the last one in the list, so its position is Count-1.
						imagesTbl[index] = FileImages.Images.Count-1;
						return FileImages.Images.Count-1;
					}
				}
				return -1;
			}
			
		}


		#endregion

		/// <summary>
		/// Columns are added between BeginInit and EndInit. The folder tree is built before the row
		/// height is read, so the image list already has its size. The handlers are attached before
		/// VirtualMode is switched on.
		/// </summary>
		private void PrepareGrids()
		{
			TreeViewColumn tc = new TreeViewColumn("Folders");
			tc.ShowImages = true;
			foldersGrid.Columns.Items.Add(tc);
			foldersGrid.Images = ShellHelper.FileImages;

			tc = new TreeViewColumn("Name");
			tc.ShowImages = true;
			tc.ShowLines = false;
			tc.ShowOutline = false;
			tc.Trimming = System.Drawing.StringTrimming.EllipsisPath;
			// Widths come from the grid width at load time: with the designed width of 528 they
			// are 264 for Name and 176 for Size.
			tc.Width = fileListGrid.Width/2;
			tc.FitMode = ColumnFitMode.Smart;
			Column col1 = new Column("Size");
			col1.Width = fileListGrid.Width/3;
			col1.FitMode = ColumnFitMode.Smart;
			col1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			col1.CaptionAlign = System.Drawing.ContentAlignment.MiddleRight;

			Column col2 = new Column("Date Modified");

			fileListGrid.BeginInit();
			try
			{
				// ORs Sizable into the existing column options rather than replacing them.
				fileListGrid.Columns.Options|= ColumnsOptions.Sizable;
				fileListGrid.Columns.Items.AddRange(new Column[]{tc,col1,col2});

			}
			finally
			{
				fileListGrid.EndInit();
			}
			
			BuildFoldersTree(foldersGrid);

			fileListGrid.Images = ShellHelper.FileImages;
			fileListGrid.Rows.DefaultRowHeight = fileListGrid.Images.ImageSize.Height+4;

			fileListGrid.VirtualMode_GetCount +=new GetCountHandler(FilesVirtualMode_GetCount);
			fileListGrid.VirtualMode_GetNodeCellValue +=new GetCellValueHandler(FilesVirtualMode_GetNodeCellValue);
			fileListGrid.VirtualMode_InitNewNode +=new InitNewNodeHandler(FilesVirtualMode_InitNewNode);
			fileListGrid.Rows.VirtualMode = true;
		}

		/// <summary>
		/// Reports no rows until a folder has been focused.
		/// </summary>
		private int FilesVirtualMode_GetCount(NodeBase sender)
		{
			return (fs!=null)?fs.Count:0;
		}

		private object FilesVirtualMode_GetNodeCellValue(object sender, NodeBase node, int index)
		{
			FileNode f = node as FileNode;
			return (f!=null)?f.GetCellValue(index):null;
		}

		/// <summary>
		/// FileListSource.GetNode caches each node by index, so the grid gets the same node back
		/// for the same row.
		/// </summary>
		private NodeBase FilesVirtualMode_InitNewNode(object sender, NodeBase parent, int index)
		{
			return (fs!=null)?fs.GetNode(index,parent):null;
		}
  		
		/// <summary>
		/// A file row in the virtual grid that holds its full path and a FileInfo describing it.
		/// </summary>
		public class FileNode: TreeViewNode
		{
			string fileName;
			FileInfo fi=null;
			public FileNode(string fileName,NodeBase parent):base(fileName)
			{
				parentNode = parent;
				this.fileName = fileName;
			}
			/// <summary>
			/// Creates the FileInfo eagerly; GetCellValue reads fi directly for the icon lookup, so
			/// it depends on this having run, as FileListSource.GetNode does.
			/// </summary>
			internal void InitNode()
			{
				fi = new FileInfo(fileName);
			}
			internal FileInfo  FileInfo
			{
				get
				{
					if(fi==null)
						fi = new FileInfo(fileName);
					return fi;
				}
			}

			public override object GetCellValue(int index)
			{
				// The icon is looked up on the first cell request; because the test is <=0, a row
				// whose icon sits at position 0 or whose lookup returned -1 repeats the lookup on
				// later requests.
				if(ImageIndex<=0)
				{
					ImageIndex = ShellHelper.GetFileIcon(fi.FullName);
					SelectedImageIndex = ImageIndex;
				}
				switch(index)
				{
					case 0 : 
						return FileInfo.Name;
					case 1 :
						// Units use powers of 1000 with integer division: 999 gives "999 bytes",
						// 1500 gives "1 Kb", and 2500000 becomes 2 before the float cast, giving
						// "2 Mb".
						long len = FileInfo.Length;
						return (len<1000)?string.Format("{0} bytes",len):
							(len<1000000)?string.Format("{0} Kb",(int)(len/1000)):
							string.Format("{0} Mb",((float)(len/1000000)).ToString("G"));
					case 2 :
						return FileInfo.LastWriteTime.ToShortDateString();
					default :	
						return base.GetCellValue(index);
				}
			}
		}

		/// <summary>
		/// A tree node whose Value holds only its own name segment, or the drive root for a
		/// top-level node; its full path is rebuilt from its parents.
		/// </summary>
		public class FolderNode: TreeViewNode
		{
			public FolderNode(string driveName):base(driveName)			{	}

			/// <summary>
			/// Stays false until the node is expanded, so an unexpanded folder always reports
			/// children; it becomes true only after an expand finds no sub-folders.
			/// </summary>
			bool hasnoSubDirs=false;
			
			public override bool HasChildren 
			{
				get { return !hasnoSubDirs;	}
			}

			/// <summary>
			/// Joins the segments up to the drive root: nodes "C:\", "Windows" and "System32" give
			/// C:\Windows\System32.
			/// </summary>
			internal string GetPath()
			{
				FolderNode f = Parent as FolderNode;
				if(f==null)return this.Value as string;
				return Path.Combine( f.GetPath(), this.Value as string);
			}

			public override bool Expanded
			{
				set
				{
					// Reacts only to a change of state. Expanding reads the disk each time and
					// collapsing discards the children, so a later expand lists the folder again.
					if(this.Expanded!=value)
					{
						if(value)
						{
							string path = GetPath();
							// A drive that is not ready or a folder that cannot be read expands
							// to no sub-folders.
							string[] subDirs;
							try{subDirs = Directory.GetDirectories(path);}
							catch{subDirs = new string[0];}
							hasnoSubDirs = subDirs==null || !(subDirs.Length>0);
							if(!hasnoSubDirs)
							{       
								FolderNode[] fn = new FolderNode[subDirs.Length];
								for(int i = 0;i<subDirs.Length;i++)
								{
									FolderNode n=new FolderNode(
										subDirs[i].Remove(0,(Depth == 0)?path.Length:path.Length+1) );
									n.ImageIndex = ShellHelper.GetFileIcon(subDirs[i]);
									n.SelectedImageIndex = n.ImageIndex;
									fn[i] = n;
								}
								Items.AddRange(fn);
							}
						}
						else
						{
							Items.Clear();
						}
						// The base state is set only after Items has been filled or cleared.
						base.Expanded = value;
					}
				}
			}
		}

		/// <summary>
		/// Takes a snapshot of a folder's file paths when it is constructed and creates FileNode
		/// rows lazily, caching them in an array parallel to the paths.
		/// </summary>
		internal class FileListSource
		{
			string[] files;
			FileNode[] nodes;
			internal FileListSource(string path)
			{
				// A folder that cannot be listed yields an empty source.
				try{files = Directory.GetFiles(path);}
				catch{files = new string[0];}
				nodes = new FileNode[files.Length];
			}
			internal int Count{get {return files.Length;}}
			internal FileNode GetNode(int index, NodeBase parent)
			{
				// An index outside the snapshot returns null.
				if(index>=0 && index<nodes.Length)
				{
					FileNode node = nodes[index];
					if(node==null)
					{
						node = new FileNode(files[index],parent);
						nodes[index] = node;
						node.InitNode();
					}
					return node;
				}
				return null;
			}
		}

		/// <summary>
		/// Adds one root node per logical drive, each with its shell icon, and then sizes the rows
		/// to the icon height plus 4.
		/// </summary>
		private void BuildFoldersTree(JalveVex.Windows.Forms.FlyGrid grid)
		{
			string[] aDrives=System.IO.Directory.GetLogicalDrives();
			foreach (string s in aDrives)
			{

				FolderNode n = new FolderNode(s);
				n.ImageIndex = ShellHelper.GetFileIcon(s);
				n.SelectedImageIndex = n.ImageIndex;
				grid.Rows.Items.Add(n);
			}
			grid.Rows.DefaultRowHeight = grid.Images.ImageSize.Height+4;

		}

		/// <summary>
		/// Each focus builds a new FileListSource. Clearing RootNode and calling Reset makes the
		/// grid ask again for the count and the nodes. A node that is not a FolderNode leaves the
		/// file list empty.
		/// </summary>
		private void RefreshFileList(NodeBase node)
		{
			FolderNode n = node as FolderNode;
			if(n!=null)
			{
				fs = new FileListSource(n.GetPath());
				fileListGrid.Rows.RootNode = null;
				fileListGrid.Rows.Reset();
			}
			else
			{
				fs = null;
				fileListGrid.Rows.RootNode = null;
				fileListGrid.Rows.Reset();
			}
		}

		private void folderBrowserFrm_Load(object sender, System.EventArgs e)
		{
			PrepareGrids();
		}

		/// <summary>
		/// Acts only when the node gains focus, not when it loses it.
		/// </summary>
		private void foldersGrid_NodeFocusChange(object sender, NodeBase node)
		{
			if(node!=null && node.Focused)
				RefreshFileList(node);

		}

	}
}
