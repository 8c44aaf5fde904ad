/*
 * Dialog that shows or edits a free-text comment. A non-empty comment is shown as given. An empty
 * one is replaced by a template from the user data folder, with its date, time and device
 * placeholders filled in. The caller reads the public comment field after a true dialog result. In
 * view-only mode the box is read-only and only a close button remains.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using DriveAssistant_1_4_2.communication;
using DriveAssistant_1_4_2.util;

namespace DriveAssistant_1_4_2.pages
{
	/// <summary>
	/// Logic for CommentWindow.xaml
	/// </summary>
	public partial class CommentWindow : Window
	{
		public string comment = "";

		public CommentWindow( string comment, bool edit )
		{
			InitializeComponent();

			Resources.MergedDictionaries.Add( WingstabiInterface.dict );

			if( comment != "" )
			{
				tbComment.Text = comment;
			}
			else
			{
				string s = File.ReadAllText( System.IO.Path.Combine( WingstabiInterface.userDataPath, "comment.template" ), Encoding.Default );
				s = s.Replace( "$DATE$", DateTime.Now.ToString( "dd.MM.yyyy" ) );
				s = s.Replace( "$TIME$", DateTime.Now.ToString( "HH:mm" ) );
				s = s.Replace( "$DATETIME$", DateTime.Now.ToString( "dd.MM.yyyy, HH:mm" ) );

				// The device placeholders are replaced only when version info exists; otherwise
				// $DA_SERIAL$ and $DA_VERSION$ stay in the text as written.
				var v = DriveAssistantDevice.getInstance().versionInfo;
				if( v != null )
				{
					s = s.Replace( "$DA_SERIAL$", VersionHelper.getDeviceSerialStringDisplay( v ) );
					s = s.Replace( "$DA_VERSION$", VersionHelper.getSoftwareVersionString( v ) );
				}

				tbComment.Text = s;
			}

			if( !edit )
			{
				tbComment.IsReadOnly = true;
				btnOk.Visibility = Visibility.Collapsed;
				btnCancel.Content = (string)FindResource( "CLOSE" );
			}

			new FramePositionSaver( this, @"SOFTWARE\CysaLor\Drive Assistant", true, "CommentWindow" );
		}

		private void btnOk_Click( object sender, RoutedEventArgs e )
		{
			// Only OK copies the text out, so after cancel the comment field keeps its initial
			// empty value.
			this.comment = tbComment.Text;
			this.DialogResult = true;
			this.Close();
		}

		private void btnCancel_Click( object sender, RoutedEventArgs e )
		{
			this.Close();
		}
	}
}
