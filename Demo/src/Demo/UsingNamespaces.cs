// Namespaces that the demo's using lines name and nothing in them is used; declaring them here
// keeps them out of the library, where JalveVex.Windows.Forms.Columns would hide the type Columns.
namespace JalveVex.Windows.Forms.Columns { }
namespace JalveVex.Windows.Forms.Grids.Styles { }
namespace JalveVex.Windows.Forms.Grids.Rendering { }
namespace JalveVex.Windows.Forms.Grids.ValueConverters { }
namespace JalveVex.Windows.Forms.Data.Comparers { }
