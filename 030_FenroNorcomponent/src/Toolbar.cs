/*
 * Toolbar is a horizontal strip of fixed-size image tiles, each a ClippingBorder whose Tag holds
 * an Item with its id, data and drag settings. Mouse handlers on each tile drive the state:
 * entering a tile highlights it, a left release selects it and raises SelectionChanged, a right
 * release raises SpecialSelection, and dragging between tiles of the same drag group raises Drag.
 * The selected and highlighted ids are kept apart, so hovering changes only the highlight until
 * the mouse leaves and the highlight returns to the selection. OnRender paints the background and
 * the highlighted tile's name beside it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using FenroNor.util;

namespace FenroNor.component
{
  public class Toolbar : WrapPanel
  {
	public class SelectionEventArgs : EventArgs
	{
	  public String selectionID;
	  public Object selectionData;
	  public int clickX;
	  public int clickY;
	  public int itemX;
	  public int itemY;
	  public int itemWidth;
	  public int itemHeight;
	}

	public class DragEventArgs : EventArgs
	{
	  public String dragGroup;
	  public String sourceID;
	  public Object sourceData;
	  public String targetID;
	  public Object targetData;
	}

	/// <summary>
	/// Set on a left press over a draggable tile and cleared on release, drop or drag start; while
	/// it is set, mouse moves are checked against the drag threshold.
	/// </summary>
	private Point? dragStartPoint = null;

	private class Item
	{
	  public String id;
	  public Object data;
	  public String name;
	  public String dragGroup;
	  public Object dragData;
	}

	private static int IMAGE_HEIGHT = 50;

	private Brush bgBrush = new SolidColorBrush(Color.FromRgb(192, 192, 192));
	private Brush bgBrushSelected = new SolidColorBrush(Color.FromRgb(255, 255, 255));
	/// <summary>
	/// The first tile added becomes the selection, so selectedName and selectedData read from it
	/// before any click.
	/// </summary>
	private Item selectedItem = null;
	private String selected = "";
	private String highlighted = "";
	/// <summary>
	/// True only while DoDragDrop runs, so the MouseLeave fired during a drag does not reset the
	/// highlight.
	/// </summary>
	private bool dragAndDropActive = false;

	/// <summary>
	/// Holds only the image tiles, not the separators, so every id lookup walks this list rather
	/// than Children.
	/// </summary>
	private List<ClippingBorder> items = new List<ClippingBorder>();

	public event EventHandler<SelectionEventArgs> SelectionChanged;
	public event EventHandler<SelectionEventArgs> SpecialSelection;
	public event EventHandler<DragEventArgs> Drag;

	public Toolbar()
	  : base()
	{
	  this.Height = 50;
	}

	/// <summary>
	/// The name is drawn 10 units right of the highlighted tile with its bottom 2 units above the
	/// tile's bottom; for a 50-wide tile at x 0 the text starts at x 60.
	/// </summary>
	protected override void OnRender(DrawingContext drawingContext)
	{
	  drawingContext.DrawRectangle(bgBrush, null, new Rect(0, 0, this.Width, IMAGE_HEIGHT));

	  ClippingBorder it = null;
	  Item it_item = null;
	  for (int i = 0; i < items.Count; i++)
	  {
		ClippingBorder b = items[i];
		Item itm = (Item)b.Tag;
		if (itm.id == highlighted)
		{
		  it_item = itm;
		  it = b;
		  break;
		}
	  }

	  if (it != null)
	  {
		
		  String txt = it_item.name;
		  // When the pointer is off the toolbar the highlighted tile keeps its look but its name
		  // is drawn as empty text.
		  if (!IsMouseOver)
		  {
			  txt = "";
		  }
		
		FrameworkElement b = (FrameworkElement)it.Parent;
		Point p = it.TransformToAncestor(this).Transform(new Point(0, 0));

		FormattedText textToFormat = new FormattedText(
		txt,
		CultureInfo.CurrentCulture,
		FlowDirection.LeftToRight,
		new Typeface("Verdana"),
		15,
		Brushes.Black);
		drawingContext.DrawText(textToFormat, new Point(p.X + it.Width + 10, p.Y + it.Height - textToFormat.Height - 2));
	  }
	}
	/// <summary>
	/// Only tiles with a non-empty dragGroup accept drops, and the first tile added becomes the
	/// selection without being highlighted until selectedID is set.
	/// </summary>
	public void add(String id, String name, ImageSource image, object data = null, String dragGroup = "", object dragData = null)
	{
	  ClippingBorder cb = new ClippingBorder();
	  cb.VerticalAlignment = VerticalAlignment.Top;
	  cb.BorderThickness = new Thickness(0);
	  cb.BorderBrush = bgBrush;
	  cb.ClipToBounds = true;
	  cb.Height = Toolbar.IMAGE_HEIGHT;
	  cb.Width = Toolbar.IMAGE_HEIGHT;

	  Image im = new Image();
	  im.HorizontalAlignment = HorizontalAlignment.Stretch;
	  im.VerticalAlignment = VerticalAlignment.Stretch;
	  im.Stretch = System.Windows.Media.Stretch.UniformToFill;
	  im.SnapsToDevicePixels = true;
	  im.ClipToBounds = true;
	  System.Windows.Media.RenderOptions.SetBitmapScalingMode(
		im, System.Windows.Media.BitmapScalingMode.HighQuality);

	  im.Source = image;
	  cb.Child = im;

	  Item it = new Item();
	  it.id = id;
	  it.name = name;
	  it.data = data;
	  it.dragGroup = dragGroup;
	  it.dragData = dragData;

	  cb.Tag = it;

	  cb.MouseEnter += onMouseEnter;
	  cb.MouseLeave += onMouseLeave;
	  cb.MouseDown += onMouseDown;
	  cb.MouseUp += onMouseUp;
	  cb.MouseMove += onMouseMove;

	  if(dragGroup != "")
	  {
		cb.AllowDrop = true;
		cb.DragEnter += OnDragEnterOver;
		cb.DragOver += OnDragEnterOver;
		cb.Drop += OnDrop;
	  }

	  items.Add(cb);

	  if (selectedItem == null)
	  {
		selectedItem = it;
		selected = it.id;
	  }
	  this.Children.Add(cb);
	}

	public void addSeparator()
	{
	  insertSeparator(Children.Count);
	}

	public void insertSeparator(int position)
	{
	  StackPanel sp = new StackPanel();
	  sp.Background = bgBrush;
	  sp.Width = 2;
	  sp.Height = IMAGE_HEIGHT;
	  sp.Orientation = Orientation.Vertical;
	  sp.VerticalAlignment = VerticalAlignment.Top;

	  // The separator's Tag holds the last tile's Item; with no tiles it stays unset.
	  if (items.Count > 0)
	  {
		Item it = (Item)items[items.Count - 1].Tag;
		sp.Tag = it;
	  }

	  Grid border = new Grid();
	  border.Background = new SolidColorBrush(Color.FromRgb(224, 224, 224));
	  border.Width = 2;
	  border.Height = IMAGE_HEIGHT / 2;
	  border.VerticalAlignment = VerticalAlignment.Center;
	  // Centres the 25-unit line in the 50-unit strip: (50 - 25) / 2 gives a top margin of 12.5.
	  border.Margin = new Thickness(0, (IMAGE_HEIGHT - border.Height) / 2, 0, 0);

	  sp.Children.Add(border);

	  Children.Insert(position, sp);
	}

	public void setVisible(String id, bool visible)
	{
	  for (int i = 0; i < items.Count; i++)
	  {
		ClippingBorder b = items[i];
		Item it = (Item)b.Tag;
		if (it.id == id)
		{
		  b.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
		  return;
		}
	  }
	}

	public void setImage(String id, ImageSource image)
	{
	  for (int i = 0; i < items.Count; i++)
	  {
		ClippingBorder b = items[i];
		Item it = (Item)b.Tag;
		if (it.id == id)
		{
		  ((Image)(b.Child)).Source = image;
		  return;
		}
	  }
	}

	public String selectedID
	{
	  get { return selected; }
	  // An unknown id leaves selection and highlight unchanged; with duplicate ids the last
	  // matching tile wins. Setting a value also moves the highlight to it.
	  set
	  {
		Item it = null;
		for (int i = 0; i < items.Count; i++)
		{
		  ClippingBorder b = items[i];
		  Item itm = (Item)b.Tag;
		  if (itm.id == value)
		  {
			it = itm;
		  }
		}
		if (it != null)
		{
		  selectedItem = it;
		  selected = value;
		  highlight(selected);
		}
	  }
	}

	public String selectedName
	{
	  get { return selectedItem.name; }
	}

	public Object selectedData
	{
	  get { return selectedItem.data; }
	}

	private void onMouseDown(object sender, MouseButtonEventArgs e)
	{
	  Item it = (Item)getClippingBorder(sender).Tag;
	  if (e.ChangedButton == MouseButton.Left)
	  {
		// Captures the mouse to the tile so the matching MouseUp reaches this tile even if
		// released elsewhere.
		Mouse.Capture((System.Windows.IInputElement)sender);
		
		if(it.dragGroup != "")
		{
		  dragStartPoint = e.GetPosition(null);
		}
	  }
	}

	private void onMouseUp(object sender, MouseButtonEventArgs e)
	{
	  // IsMouseOver is the toolbar's, so a release anywhere over the toolbar counts for the
	  // pressed tile, while a release outside only ends capture and drag tracking.
	  if (IsMouseOver)
	  {
		ClippingBorder cb = getClippingBorder(sender);
		Item it = (Item)cb.Tag;
		if (e.ChangedButton == MouseButton.Left)
		{
		  selectedID = it.id;
		  fireSelectionEvent(SelectionChanged, it.id, it.data, cb, e.GetPosition(cb));
		}
		else if (e.ChangedButton == MouseButton.Right)
		{
		  fireSelectionEvent(SpecialSelection, it.id, it.data, cb, e.GetPosition(cb));
		}
	  }

	  Mouse.Capture(null);
	  dragStartPoint = null;
	}

	private void onMouseMove(object sender, MouseEventArgs e)
	{
	  if (dragStartPoint != null)
	  {
		Point mousPos = e.GetPosition(null);
		Vector diff = dragStartPoint.Value - mousPos;

		if ((e.LeftButton == MouseButtonState.Pressed &&
			  Math.Abs(diff.X) > System.Windows.SystemParameters.MinimumHorizontalDragDistance) ||
				Math.Abs(diff.Y) > System.Windows.SystemParameters.MinimumVerticalDragDistance)
		{
		  ClippingBorder cb = getClippingBorder(sender);
		  Item it = (Item)cb.Tag;
		  selectedID = it.id;
		  fireSelectionEvent(SelectionChanged, it.id, it.data, cb, e.GetPosition(cb));
		  dragAndDropActive = true;
		  DataObject dragData = new DataObject("TOOLBAR_ITEM", it);
		  // DoDragDrop blocks until the drop ends, so the flag is true for the whole drag and
		  // cleared afterwards.
		  DragDrop.DoDragDrop((UIElement)sender, dragData, DragDropEffects.Copy);
		  dragStartPoint = null;
		  dragAndDropActive = false;
		}
	  }
	}

	private void onMouseEnter(object sender, MouseEventArgs e)
	{
	  Item it = (Item)getClippingBorder(sender).Tag;
	  highlight(it.id);
	}

	private void onMouseLeave(object sender, MouseEventArgs e)
	{
	  if (!dragAndDropActive)
	  {
		// Re-applying the current selection moves the highlight from the hovered tile back to the
		// selected one.
		selectedID = selected;
	  }
	  this.InvalidateVisual();
	}

	private void OnDragEnterOver(object sender, System.Windows.DragEventArgs e)
	{
	  // Refuses data from other sources and a drop of a tile onto itself; otherwise the effect is
	  // left as offered unless the drag groups differ.
	  if (!e.Data.GetDataPresent("TOOLBAR_ITEM") || sender == e.Source)
	  {
		e.Effects = DragDropEffects.None;
	  }
	  else
	  {
		Item targetitem = (Item)getClippingBorder(sender).Tag;
		Item sourceitem = (Item)e.Data.GetData("TOOLBAR_ITEM");
		if (targetitem.dragGroup != sourceitem.dragGroup)
		{
		  e.Effects = DragDropEffects.None;
		}
	  }
	}

	private void OnDrop(object sender, System.Windows.DragEventArgs e)
	{
	  if(e.Data.GetDataPresent("TOOLBAR_ITEM"))
	  {

		Item sourceitem = (Item)e.Data.GetData("TOOLBAR_ITEM");
		Item targetitem = (Item)getClippingBorder(sender).Tag;
		if (Drag != null)
		{
		  DragEventArgs args = new DragEventArgs();
		  args.dragGroup = sourceitem.dragGroup;
		  args.sourceID = sourceitem.id;
		  // The event carries each tile's dragData, not its selection data.
		  args.sourceData = sourceitem.dragData;
		  args.targetID = targetitem.id;
		  args.targetData = targetitem.dragData;
		  Drag(this, args);
		}
	  }
	  dragStartPoint = null;
	}

	private void highlight(String id)
	{
	  highlighted = id;
	  this.InvalidateVisual();
	  
	  for (int i = 0; i < items.Count; i++)
	  {
		ClippingBorder b = items[i];
		Item it = (Item)b.Tag;
		if (it.id == id)
		{
		  b.Background = bgBrushSelected;
		  // The highlighted tile takes the toolbar's Height while the others shrink back to
		  // IMAGE_HEIGHT, with a border on the sides and bottom and rounded bottom corners.
		  b.Height = Height;
		  b.Width = Height;
		  b.BorderThickness = new Thickness(2, 0, 2, 2);
		  b.CornerRadius = new CornerRadius(0, 0, 20, 20);
		}
		else
		{
		  b.Background = bgBrush;
		  b.Height = IMAGE_HEIGHT;
		  b.Width = IMAGE_HEIGHT;
		  b.BorderThickness = new Thickness(0);
		  b.CornerRadius = new CornerRadius(0);
		}
	  }
	}

	/// <summary>
	/// Returns null for any sender that is not a ClippingBorder.
	/// </summary>
	private static ClippingBorder getClippingBorder(object element)
	{
	  ClippingBorder result = null;
	  if (element is ClippingBorder)
	  {
		result = ((ClippingBorder)element);
	  }
	  return result;
	}

	private void fireSelectionEvent(EventHandler<SelectionEventArgs> handler, String selectionID, Object selectionData,
	  UIElement itemSender, Point clickPos)
	{
	  SelectionEventArgs args = new SelectionEventArgs();
	  args.selectionID = selectionID;
	  args.selectionData = selectionData;

	  // Screen coordinates are divided by the display scale to get layout units: at scale 1.5 a
	  // tile at screen x 300 gives itemX 200, and a click 10 units into it gives clickX 210.
	  Point scale = UITool.getDisplayScaling(itemSender);
	  Point p = itemSender.PointToScreen(new Point(0, 0));
	  args.itemX = (int)(p.X / scale.X);
	  args.itemY = (int)(p.Y / scale.Y);
	  // The size reported is always IMAGE_HEIGHT, even for an enlarged highlighted tile.
	  args.itemWidth = IMAGE_HEIGHT;
	  args.itemHeight = IMAGE_HEIGHT;

	  args.clickX = (int)(args.itemX + clickPos.X);
	  args.clickY = (int)(args.itemY + clickPos.Y);


	  if (handler != null)
	  {
		handler(this, args);
	  }
	}
  }
}
