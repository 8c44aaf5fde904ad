/*
 * A borderless dialog with header text, content text and OK and Cancel buttons; WasOK is true only
 * when the dialog was closed by OK. On each activation it places itself horizontally centred over
 * its owner, 150 units below the owner's top edge, dividing the owner's screen position by the
 * display scale.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenroNor.util;

namespace FenroNor.component
{
  public partial class QuestionWindow : Window
  {
	public QuestionWindow()
	{
	  InitializeComponent();
	  Resources.MergedDictionaries.Add(VALLATECControlManager.RESOURCES);
	  WasOK = false;
	  Activated += OnActivated;

	  new NoBorderWindowMoveHandler(this, header);
	}

	private void OnActivated(object sender, EventArgs e)
	{
		if (Owner != null)
	{
		  Point scale = UITool.getDisplayScaling(Owner);
		  Point p = Owner.PointToScreen(new Point(0,0));
		  Left = p.X / scale.X + Owner.ActualWidth / 2 - this.ActualWidth / 2;
		  Top = p.Y / scale.Y + 150;
	}
	  
	}
	public string Content
	{
	  get
	  {
		return this.content.Content.ToString();
	  }
	  set
	  {
		this.content.Content = value;
	  }
	}

	public string Header
	{
	  get
	  {
		return this.header.Content.ToString();
	  }
	  set
	  {
		this.header.Content = value;
	  }
	}

	public bool WasOK
	{
	  set;
	  get;
	}

	private void OnOKClick(object sender, RoutedEventArgs e)
	{
	  WasOK = true;
	  this.Close();
	}

	private void OnCancelClick(object sender, RoutedEventArgs e)
	{
	  WasOK = false;
	  this.Close();
	}
  }
}
