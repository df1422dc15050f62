/*
 * Design-time collection editor for a ColumnCollection. GetColumnTypes reflects once over the
 * assembly that holds BooleanColumn and caches its public, non-abstract Column subclasses that are
 * not hidden with DesignTimeVisible(false). CreateNewItemTypes builds the editor's list of addable
 * types from that cache. CreateInstance gives each new column a caption not yet used in the edited
 * collection, which EditValue stores before the base editor runs.
 */
using System;
using System.Reflection;
using System.ComponentModel.Design;
using System.Collections;
using JalveVex.Windows.Forms.Grids;
using System.ComponentModel;

namespace JalveVex.Windows.Forms.Design
{
	public class ColumnCollectionEditor : CollectionEditor
	{
		/// <summary>
		/// Orders Type objects by their simple Name, using string.CompareTo.
		/// </summary>
		private class TypeNameComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				Type t1 = x as Type;
				Type t2 = y as Type;
				return t1.Name.CompareTo( t2.Name );
			}
		}

		private ColumnCollection collection;
		/// <summary>
		/// Static cache shared by all editor instances and by ColumnTypePickerForm; it is filled on
		/// the first call and reused afterwards.
		/// </summary>
		private static Type[] types;
		private IServiceProvider isp;

		public ColumnCollectionEditor(Type type) : base( type )
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			isp = provider;
			collection = value as ColumnCollection;
			return base.EditValue (context, provider, value);
		}

		static internal Assembly GetGridAssembly( )
		{
			return typeof ( JalveVex.Windows.Forms.Grids.BooleanColumn ).Assembly;

		}

		static internal Type[] GetColumnTypes()
		{
			if ( types == null )
			{
				Assembly A = GetGridAssembly();
				if ( A != null )
				{
					ArrayList types = new ArrayList(); 
					foreach (Type type in A.GetTypes())
					{
						// IsSubclassOf excludes Column itself, so the base type never enters the
						// cache and callers add it themselves.
						if ( type.IsPublic && !type.IsAbstract && type.IsSubclassOf( typeof( JalveVex.Windows.Forms.Grids.Column ) ) )
						{
							bool Visible = true;
							DesignTimeVisibleAttribute[] Attrs = 
								(DesignTimeVisibleAttribute[])type.GetCustomAttributes( typeof( DesignTimeVisibleAttribute ), false );
							// A type without a DesignTimeVisible attribute counts as visible.
							if ( Attrs != null && Attrs.Length > 0 )
								Visible = Attrs[0].Visible;
							if ( Visible == true )
								types.Add( type );
						}
					}
					ColumnCollectionEditor.types = (Type[])types.ToArray(typeof(Type));
					return ColumnCollectionEditor.types;
				}
			}
			return ColumnCollectionEditor.types;
		}

		private string getUniqueName( Column Col )
		{
			if ( collection != null )
			{
				int i = 0;
				while ( true )
				{
					// Tries TypeName0, TypeName1 and so on; for example, with captions
					// NumberColumn0 and NumberColumn1 present, the result is NumberColumn2.
					string Name = Col.GetType().Name + i;
					bool IsUnique = true;
					for ( int j = 0 ; j < collection.Count ; j++ )
					{
						if ( collection[j].Caption == Name )
						{
							IsUnique = false;
							break;
						}
					}
					if ( IsUnique == true ) return Name;
					i ++;
				}
			}
			// When no ColumnCollection has been stored by EditValue, the bare type name is used as
			// the caption.
			return Col.GetType().Name;
		}

		protected override object CreateInstance( Type itemType )
		{
			Column Col = base.CreateInstance (itemType) as Column;
			Col.Caption = getUniqueName( Col );
			return Col;
		}

		protected override Type[] CreateNewItemTypes()
		{
			TypeNameComparer comparator = new TypeNameComparer();
			ArrayList Res = 
				new ArrayList( new Type[] { typeof ( JalveVex.Windows.Forms.Grids.HierachyColumn ), typeof( JalveVex.Windows.Forms.Grids.TreeViewColumn ) } );
			Type[] types = ColumnCollectionEditor.GetColumnTypes();
			if ( types != null )
			{
				Res.AddRange( types );
			}
			// Sorting happens before Column is inserted, so Column stays first and the rest follow
			// in alphabetical order.
			Res.Sort( comparator );
			Res.Insert(0, typeof( JalveVex.Windows.Forms.Grids.Column ));
			return (Type[]) Res.ToArray( typeof( Type ) );
		}

	}
}
