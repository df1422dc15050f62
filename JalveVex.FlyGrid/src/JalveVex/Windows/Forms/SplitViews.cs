using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace JalveVex.Windows.Forms
{
	/// <summary>The direction of a split: Horizontal panes lie side by side (a vertical splitter at x).</summary>
	public enum Direction
	{
		Horizontal,
		Vertical
	}

	/// <summary>Which buttons of the grid's navigation bar are enabled.</summary>
	[Flags]
	public enum NavBarButton
	{
		None = 0,
		LeftNavEnabled = 1, Left2NavEnabled = 2, LeftLevelNavEnabled = 4, LeftDownLevelNavEnabled = 8,
		PrevLevelNavEnabled = 16, NextLevelNavEnabled = 32,
		All = LeftNavEnabled | Left2NavEnabled | LeftLevelNavEnabled | LeftDownLevelNavEnabled | PrevLevelNavEnabled | NextLevelNavEnabled
	}

	/// <summary>One split of the grid: a splitter at Position pixels, along x for Horizontal and along y for Vertical.</summary>
	public class SplitView
	{
		private readonly Direction direction;
		private int position;

		public SplitView(Direction direction, int position)
		{
			this.direction = direction;
			this.position = position;
		}

		public Direction Direction
		{
			get { return direction; }
		}

		public int Position
		{
			get { return position; }
			internal set { position = value; }
		}
	}

	/// <summary>
	/// The base of the grid: a control split into panes by splitters, with batched initialisation.
	/// </summary>
	public class SplitViews : Control, ISupportInitialize
	{
		internal const int SplitterWidth = 4;
		internal readonly List<SplitView> splits = new List<SplitView>();
		internal bool frozen;
		private bool horizontalSplitter = true, verticalSplitter = true;
		internal int initCount;

		/// <summary>Suspends layout and data requests until EndInit.</summary>
		public virtual void BeginInit()
		{
			initCount++;
		}

		/// <summary>Applies what changed since BeginInit.</summary>
		public virtual void EndInit()
		{
			if (initCount > 0)
				initCount--;
		}

		/// <summary>The x positions of the vertical splitter bars, ascending; null when there are none.</summary>
		[Browsable(false)]
		public int[] HSplitterPosition
		{
			get { return Positions(Direction.Horizontal); }
		}

		/// <summary>The y positions of the horizontal splitter bars, ascending; null when there are none.</summary>
		[Browsable(false)]
		public int[] VSplitterPosition
		{
			get { return Positions(Direction.Vertical); }
		}

		private int[] Positions(Direction direction)
		{
			SplitView[] views = Splits(direction);
			if (views == null)
				return null;
			int[] result = new int[views.Length];
			for (int i = 0; i < views.Length; i++)
				result[i] = views[i].Position;
			Array.Sort(result);
			return result;
		}

		[Browsable(false)]
		public SplitView[] HorizontalSplits
		{
			get { return Splits(Direction.Horizontal); }
		}

		[Browsable(false)]
		public SplitView[] VerticalSplits
		{
			get { return Splits(Direction.Vertical); }
		}

		private SplitView[] Splits(Direction direction)
		{
			List<SplitView> result = splits.FindAll(s => s.Direction == direction);
			return result.Count > 0 ? result.ToArray() : null;
		}

		public void AddSplit(SplitView split)
		{
			splits.Add(split);
			OnSplitsChanged();
		}

		public void ClearSplits()
		{
			splits.Clear();
			OnSplitsChanged();
		}

		/// <summary>Locks the splitter positions.</summary>
		public void FreezeSplits()
		{
			frozen = true;
		}

		public void UnfreezeSplits()
		{
			frozen = false;
		}

		/// <summary>Shows the bars of the Horizontal splits, which the user can drag.</summary>
		[DefaultValue(true)]
		public bool HorizontalSplitter
		{
			get { return horizontalSplitter; }
			set { horizontalSplitter = value; OnSplitsChanged(); }
		}

		/// <summary>Shows the bars of the Vertical splits, which the user can drag.</summary>
		[DefaultValue(true)]
		public bool VerticalSplitter
		{
			get { return verticalSplitter; }
			set { verticalSplitter = value; OnSplitsChanged(); }
		}

		internal virtual void OnSplitsChanged()
		{
			Invalidate();
		}
	}
}
