using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_2_0_1.pages;
using DriveIllumination_1_7_1.pages.digiled.configpages;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using DriveIllumination_1_7_1.util;

namespace DriveIllumination_1_7_1.pages.digiled
{
	/// <summary>
	/// The DigiLED page: the sidebar chooses a profile and one of its functions, the page shows that
	/// function's config page. A config page's footer sets its Tag ("delete", "up", "down") and
	/// takes it out of its Grid; the function list then changes that way.
	/// </summary>
	public class DigiLEDPage : PageInterface
	{
		private UserControl easy = new UserControl();
		private FunctionHost host = new FunctionHost();
		private UserControl sidebar = new UserControl();
		private ComboBox profiles = new ComboBox();
		private ListBox functions = new ListBox();

		public DigiLEDPage(PageSwitchInterface pageSwitch)
		{
			easy.Content = host;
			for(int i = 1; i <= DigiLEDManager.PROFILECOUNT; i++)
			{
				profiles.Items.Add(i);
			}
			profiles.SelectionChanged += OnProfileSelectionChanged;
			functions.SelectionChanged += OnFunctionSelectionChanged;
			DockPanel panel = new DockPanel();
			DockPanel.SetDock(profiles, Dock.Top);
			panel.Children.Add(profiles);
			panel.Children.Add(functions);
			sidebar.Width = 180;
			sidebar.Content = panel;
			DigiLEDManager.getInstance().DigiLEDConfigAvailable += OnFunctionListChanged;
			DigiLEDManager.getInstance().FunctionListChanged += OnFunctionListChanged;
		}

		public string getID()
		{
			return "PAGE_DIGILED";
		}

		public string getName()
		{
			return StringResource.getResourceString("PAGE_DIGILED");
		}

		public ImageSource getImage()
		{
			return (ImageSource)DeviceInterface.toolbarImages["toolbar_digiled"];
		}

		public UserControl getEasyPage()
		{
			return easy;
		}

		public UserControl getExpertPage()
		{
			return null;
		}

		public UserControl getSidebar()
		{
			return sidebar;
		}

		/// <summary>
		/// The config page of a function type, null for a type without one.
		/// </summary>
		private static UserControl createConfigPage(int id)
		{
			if(id == 9)
			{
				return new DigiLEDMulticolorRunningLight();
			}
			if(id == 10)
			{
				return new DigiLEDMulticolorDimming();
			}
			if(id == 11)
			{
				return new DigiLEDColorPattern();
			}
			return null;
		}

		private void OnFunctionListChanged(object sender, EventArgs e)
		{
			easy.Dispatcher.BeginInvoke(new Action(() =>
			{
				DigiLEDManager manager = DigiLEDManager.getInstance();
				DigiLEDFunctionItem current = manager.currentEditingFuncion;
				profiles.SelectedIndex = manager.profiles.IndexOf(manager.currentEditingProfile);
				functions.Items.Clear();
				foreach(DigiLEDFunctionItem item in manager.currentEditingProfile.functions)
				{
					functions.Items.Add(StringResource.getString("digiled.function_" + item.function.id));
				}
				// a selected function is shown by OnFunctionSelectionChanged; with none the page empties
				functions.SelectedIndex = manager.currentEditingProfile.getFunctionPos(current);
				if(functions.SelectedIndex < 0)
				{
					show();
				}
			}));
		}

		private void OnProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			DigiLEDManager manager = DigiLEDManager.getInstance();
			if((profiles.SelectedIndex < 0) || (manager.profiles[profiles.SelectedIndex] == manager.currentEditingProfile))
			{
				return;
			}
			manager.currentEditingProfile = manager.profiles[profiles.SelectedIndex];
			manager.currentEditingFuncion = null;
			OnFunctionListChanged(sender, e);
		}

		private void OnFunctionSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			DigiLEDManager manager = DigiLEDManager.getInstance();
			if(functions.SelectedIndex >= 0)
			{
				manager.currentEditingFuncion = manager.currentEditingProfile.functions[functions.SelectedIndex];
				show();
			}
		}

		private void show()
		{
			DigiLEDFunctionItem item = DigiLEDManager.getInstance().currentEditingFuncion;
			host.item = item;
			host.Children.Clear();
			UserControl page = (item != null) ? createConfigPage(item.function.id) : null;
			if(page != null)
			{
				host.Children.Add(page);
			}
		}

		/// <summary>
		/// Holds the config page of the function being edited and passes on what its footer asks.
		/// </summary>
		private class FunctionHost : Grid
		{
			public DigiLEDFunctionItem item;

			protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
			{
				base.OnVisualChildrenChanged(visualAdded, visualRemoved);
				FrameworkElement page = visualRemoved as FrameworkElement;
				if((page != null) && (page.Tag is string) && (item != null))
				{
					DigiLEDManager.getInstance().changeFunctionList(item, (string)page.Tag);
				}
			}
		}
	}
}
