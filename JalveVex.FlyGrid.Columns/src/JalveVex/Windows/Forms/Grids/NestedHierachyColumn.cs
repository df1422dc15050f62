/*
 * A hierarchy column that shows only expand and collapse buttons. It is sized to two buttons and
 * paints no text, lines, check boxes or images. It returns an empty value for every node. Most of
 * its properties are overridden with fixed results and hidden from the property grid and designer
 * serialization, so filtering, moving, editing, summaries, captions and field binding are all
 * turned off.
 */
using JalveVex.Windows.Forms.Data;
using System.ComponentModel;

namespace JalveVex.Windows.Forms.Grids
{
    public class NestedHierachyColumn : HierachyColumn
    {
        public NestedHierachyColumn( )
        {
            // Two button widths give the column its fixed size, and CalcFitToTextMode returns
            // Width, so fitting to text leaves this size unchanged.
            Width = HierachyColumn.ButtonSize * 2;
            // Lines start off, which matches the DefaultValue(false) on ShowLines, so the designer
            // does not serialize the initial state.
            ShowLines = false;
        }

        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override bool AllowFiltering
        {
            get
            {
                return false;
            }
        }
        protected override int CalcFitToTextMode( )
        {
            return Width;
        }
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override EditorStyle EditorStyle
        {
            get
            {
                return EditorStyle.OnClick;
            }
        }
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override ColumnFitMode FitMode
        {
            get
            {
                return ColumnFitMode.Fill;
            }
        }
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override bool ReadOnly
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Every node yields an empty string, so the column carries no data, and ShouldPaintText
        /// returning false means nothing is drawn for it either.
        /// </summary>
        public override object GetValue( Data.NodeBase node )
        {
            return string.Empty;
        }
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override bool AllowMove
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Overridden only to give the designer a default of false; both accessors pass straight
        /// through to the base.
        /// </summary>
        [DefaultValue( false )]
        public override bool ShowLines
        {
            get
            {
                return base.ShowLines;
            }
            set
            {
                base.ShowLines = value;
            }
        }

        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override bool ShowCheckBoxes
        {
            get
            {
                return false;
            }
        }
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override bool ShowImages
        {
            get
            {
                return false;
            }
        }
        protected override bool ShouldPaintText( )
        {
            return false;
        }
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override string FieldName
        {
            get
            {
                return string.Empty;
            }
        }
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override string Caption
        {
            get
            {
                return string.Empty;
            }
            // The getter always returns an empty caption, but an assigned value is still passed on
            // to the base.
            set
            {
                base.Caption = value;
            }
        }
        protected override bool DoNotMapColumn
        {
            get
            {
                return true;
            }
        }
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override SummaryKind Summaries
        {
            get
            {
                return SummaryKind.None;
            }
        }
    }
}
