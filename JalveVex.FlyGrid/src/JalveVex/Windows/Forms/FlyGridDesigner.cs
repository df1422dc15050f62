/*
 * Design-time designer for FlyGrid that offers three verbs: generate columns from the bound data
 * source, clear columns, and open ColumnTypePickerForm. Columns it creates or removes are also
 * added to or removed from the grid's site container, so the designer host tracks them together
 * with the grid's Columns list. Initialize subscribes to component removal, so deleting the
 * component used as the grid's data source clears that binding. Generation finds a property list
 * for the source, maps each property's type code to a column class, then fits the widths to the
 * text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using JalveVex.Windows.Forms.Grids;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Data;
using App.Formatting;

namespace  JalveVex.Windows.Forms
{
	public class FlyGridDesigner : ControlDesigner
	{
		/// <summary>
		/// Set in Initialize; it stays null when the host offers no change service, and removals
		/// are then not watched.
		/// </summary>
		IComponentChangeService service;


		public override void Initialize(IComponent component)
		{
			base.Initialize (component);

			IDesignerHost host = this.GetService( typeof( IDesignerHost ) ) as IDesignerHost;
			if ( host != null )
			{
				service = host.GetService(typeof(IComponentChangeService )) as IComponentChangeService;
				if ( service != null )
				{
					service.ComponentRemoved += new ComponentEventHandler( this.FlyGridDesigner_ComponentRemoved );
				}
			}
		}

		private void FlyGridDesigner_ComponentRemoved(object sender, ComponentEventArgs e)
		{
			FlyGrid G = this.Component as FlyGrid;

			if ( G != null )
			{
				// The binding is cleared only when the removed component is the data source
				// itself; other removals are ignored.
				if ( e.Component == G.Rows.DataSource )
				{
					G.Rows.DataSource = null;
				}
			}
		}

		public override DesignerVerbCollection Verbs
		{
			get 
			{
				// The verbs are rebuilt on every read, and none are offered when the control is
				// not a FlyGrid.
				DesignerVerbCollection verbs = new DesignerVerbCollection();
				FlyGrid G = this.Control as FlyGrid;
				if ( G != null )
				{
					verbs.Add( new DesignerVerb( "Generate Columns" , new EventHandler( OnGenerateColumns ) ) );
					verbs.Add( new DesignerVerb( "Clear Columns" , new EventHandler( OnClearColumns ) ) );
					verbs.Add( new DesignerVerb( "Show Editor..." , new EventHandler( OnShowEditor ) ) );

				}
				return verbs;
			}
		}

		private void OnShowEditor( object Sender , EventArgs e )
		{
			FlyGrid G = this.Control as FlyGrid;
			if ( G != null )
			{
				using ( ColumnTypePickerForm picker = new ColumnTypePickerForm(G) )
					picker.ShowDialog(G);
			}
		}

		private void OnClearColumns( object Sender , EventArgs e )
		{
			FlyGrid G = this.Control as FlyGrid;
			if ( G != null )
			{
				// Each column leaves the site container before the list is cleared, the reverse of
				// the registration done when columns are created.
				foreach ( Column C in G.Columns.Items )
				{
					G.Site.Container.Remove( C );
				}
				G.Columns.Items.Clear();
			}
		}

		private void OnGenerateColumns( object Sender , EventArgs e )
		{
			FlyGrid G = this.Control as FlyGrid;
			if ( G != null )
			{
				if ( G.Rows.DataSource != null )
				{
					PropertyDescriptorCollection Props = null;

					// A binding manager is asked for only when the grid has a BindingContext and
					// the source is not DBNull; the result is null otherwise, or when the manager
					// is not a CurrencyManager.
					BindingManagerBase TempBindingManager=
						(
							(G.Rows.DataSource != null)
							&& (G.BindingContext != null)
							&& (G.Rows.DataSource != Convert.DBNull)
						)
						? G.BindingContext[G.Rows.DataSource, G.Rows.DataMember] as CurrencyManager 
						: null;

					ITypedList TempTypedList = TempBindingManager as ITypedList;
					if ( TempTypedList == null )
					{
						// il BindindgManager non da TypedList ( es: datatable, listarray ) cerco di generarlo a mano.
						if ( G.Rows.DataSource is DataSet )
						{
							if ( G.Rows.DataMember != null && G.Rows.DataMember != String.Empty )
							{
								DataSet D = G.Rows.DataSource as DataSet;
								if ( D.Tables.Contains( G.Rows.DataMember ) )
								{
									TempTypedList = D.Tables[G.Rows.DataMember].DefaultView;
								}
							}
						}
						else if ( G.Rows.DataSource is DataView )
						{
							TempTypedList = G.Rows.DataSource as DataView;
						}
						else if ( G.Rows.DataSource is DataTable )
						{
							TempTypedList = (G.Rows.DataSource as DataTable).DefaultView;
						}
					}
				
					// Properties come from the binding manager first, then from an ITypedList
					// source, then from an ICustomTypeDescriptor. If none applies, Props stays
					// null and GenerateColumns returns without touching the columns.
					if ( TempBindingManager != null )
					{
						Props = TempBindingManager.GetItemProperties( );
					}
					else if ( G.Rows.DataSource is ITypedList )
					{
						TempTypedList = G.Rows.DataSource as ITypedList;
						Props = TempTypedList.GetItemProperties( null );
					}
					else if ( G.Rows.DataSource is ICustomTypeDescriptor )
					{
						Props = (G.Rows.DataSource as ICustomTypeDescriptor).GetProperties();
					}
				
					bool KeepCurrent=false;

					GenerateColumns(Props, G.Columns, KeepCurrent, TempTypedList);
				}
				else
				{
					// Without a data source, existing columns are cleared and three plain columns,
					// Column0 to Column2, are created and registered.
					this.OnClearColumns(null, EventArgs.Empty);
					for ( int i = 0 ; i < 3 ; i++ )
					{
						Column C = new Column("Column" + i);
						G.Columns.Items.Add( C );
						G.Site.Container.Add(C);
					}
				}

			}
		}

		/// <summary>
		/// Sets MinValue and MaxValue to the full range of the numeric type; for example, Int16
		/// gives -32768 to 32767. Type codes not listed here leave the limits as they were.
		/// </summary>
		private void ConfigureNumberColumn(NumberColumn Col, Type T)
		{
			switch ( Type.GetTypeCode( T ) )
			{
				case TypeCode.Decimal : 
					Col.MaxValue = decimal.MaxValue;
					Col.MinValue = decimal.MinValue;
					break;
				case TypeCode.Single : 
					Col.MaxValue = Single.MaxValue;
					Col.MinValue = Single.MinValue;
					break;
				case TypeCode.Double  : 
					Col.MaxValue = double.MaxValue;
					Col.MinValue = double.MinValue;
					break;
				case TypeCode.Int16   :
					Col.MaxValue = Int16.MaxValue;
					Col.MinValue = Int16.MinValue;
					break;
				case TypeCode.Int32   :
					Col.MaxValue = Int32.MaxValue;
					Col.MinValue = Int32.MinValue;
					break;
				case TypeCode.Int64   :
					Col.MaxValue = Int64.MaxValue;
					Col.MinValue = Int64.MinValue;
					break;
					
				case TypeCode.UInt16 :	
					Col.MaxValue = UInt16.MaxValue;
					Col.MinValue = UInt16.MinValue;
					break;
				case TypeCode.UInt32 :	
					Col.MaxValue = UInt32.MaxValue;
					Col.MinValue = UInt32.MinValue;
					break;
				case TypeCode.UInt64 :
					Col.MaxValue = UInt64.MaxValue;
					Col.MinValue = UInt64.MinValue;
					break;

				case TypeCode.Byte :	
					Col.MaxValue = Byte.MaxValue;
					Col.MinValue = Byte.MinValue;
					break;
				}
		}

		/// <summary>
		/// List-valued properties are skipped unless they are arrays: ArrayList is rejected, while
		/// int[] and string are accepted.
		/// </summary>
		bool CanManageItem( PropertyDescriptor prop )
		{
			if ( typeof ( IList ).IsAssignableFrom ( prop.PropertyType ) )
			{
				if ( typeof ( Array ).IsAssignableFrom ( prop.PropertyType ) == false )
					return false;
			}
			return true;
		}

		/// <summary>
		/// Works in two init batches. The first sets every column to AllText fit and closes the
		/// batch. The second then adds 4 to each width and fixes the mode, so later content does
		/// not resize the column.
		/// </summary>
		private void FitColumns( Columns columns )
		{
			FlyGrid G = columns.GetOwner( );
			if ( G != null )
			{
				G.BeginInit();
			}
			try
			{
				foreach (Column C1 in G.Columns.Items )
				{
					C1.FitMode = ColumnFitMode.AllText;
				}
			}
			finally
			{
				if ( G != null )
				{
					G.EndInit();
				}
			}
			if ( G != null )
			{
				G.BeginInit();
			}
			try
			{
				foreach ( Column C in G.Columns.Items )
				{
					C.Width += 4;
					C.FitMode = ColumnFitMode.Fixed;
				}
	
			}
			finally
			{
				if ( G != null )
				{
					G.EndInit();
				}
			}
		}

		private void GenerateColumns( PropertyDescriptorCollection properties, Columns Columns, bool Keepcurrent, ITypedList TempTypedList)
		{
			// A null property list leaves the existing columns untouched.
			if ( properties == null ) return;

			FlyGrid G = Columns.GetOwner();
			if ( G != null )
			{
				G.BeginInit();
			}
			try
			{
				// The old columns leave the site container and the list before any new column is
				// built.
				foreach ( Column C1 in G.Columns.Items )
				{
					G.Site.Container.Remove( C1 );
				}

				Columns.Items.Clear();

				ArrayList ColCreated = new ArrayList();
				for ( int i = 0 ; i < properties.Count ; i++ )
				{
					PropertyDescriptor desc = properties[i];
					if ( CanManageItem( desc ) == false ) continue;

					Column Col;

					// The type code picks the column class: Boolean, Char or String, DateTime, the
					// ten numeric codes, and a plain Column for anything else.
					TypeCode T = System.Type.GetTypeCode( desc.PropertyType );
					switch ( T )
					{
						case TypeCode.Boolean : 
							Col = 
								new BooleanColumn( 
								desc.DisplayName, 
								desc.Name);
							break;

							// String columns
						case TypeCode.Char :
						case TypeCode.String :
							Col = 
								new Column( 
								desc.DisplayName, 
								desc.Name );
							break;
							// Date Columns

						case TypeCode.DateTime : 
							Col = 
								new DateTimeColumn( 
								desc.DisplayName, 
								desc.Name );
							Col.EditorStyle = EditorStyle.DropDownMini;
							break;
							// Int Columns

						case TypeCode.Byte     :
						case TypeCode.Int16    :
						case TypeCode.UInt16   :
						case TypeCode.Int32    :
						case TypeCode.UInt32   :
						case TypeCode.Int64    :
						case TypeCode.UInt64   :
						case TypeCode.Single   :
						case TypeCode.Double   :
						case TypeCode.Decimal  : 
							NumberColumn NCol = 
								new NumberColumn( 
								desc.DisplayName, 
								desc.Name );
							// Records the exact type code, for example Int32, next to the range
							// set by ConfigureNumberColumn.
							NCol.NumberType = System.Type.GetTypeCode( desc.PropertyType );

							this.ConfigureNumberColumn(NCol, desc.PropertyType);
							NCol.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

							// Decimal and Single get format strings from UiStrings; the other
							// numeric types get the up-down editor style instead.
							if ( T == TypeCode.Decimal )
							{
								NCol.FormatString = UiStrings.DecimalFormatString();
							}
							else if ( T == TypeCode.Single )
							{
								NCol.FormatString = UiStrings.SingleFormatString();
							}
							else
							{
								NCol.EditorStyle = EditorStyle.UpDownNotAligned;	// non-sense to have numbers aligned fo editing.
							}
							Col = NCol;
							break;

						default :
							Col = 
								new Column( 
								desc.DisplayName, 
								desc.Name );
							break;
					}
					ColCreated.Add( Col );
				}
				if ( ColCreated.Count > 0 )
				{
					// The new columns are added to the grid as one range and then registered with
					// the site container, all within the init batch.
					Columns.Items.AddRange( ColCreated );
					foreach ( Column Col1 in ColCreated )
					{
						G.Site.Container.Add( Col1 );
					}
				}
			}
			finally
			{
				if ( G != null )
				{
					G.EndInit();
				}
			}
			// Fitting runs after EndInit, so it works on the final set of columns.
			this.FitColumns(Columns);
		}

		/// <summary>
		/// Shows the property names in ItemPickerForm and returns the chosen descriptor, or null on
		/// cancel; picking the second name, for example, returns pd[1].
		/// </summary>
		private PropertyDescriptor GetPropertyDescriptor( PropertyDescriptor[] pd )
		{
			string[] array = new string[ pd.Length ];
			for ( int i = 0 ; i < pd.Length ; i ++ )
			{
				array[i] = pd[i].Name;
			}
			int result = ItemPickerForm.PickIndex( array );
			if ( result == -1 ) return null;
			return pd[result];
		}
	}
}
