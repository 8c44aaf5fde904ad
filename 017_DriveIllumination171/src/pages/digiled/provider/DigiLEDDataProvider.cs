using System;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.util;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using DriveIllumination_1_7_1.util;
using FenroNor.component.data.provider;

namespace DriveIllumination_1_7_1.pages.digiled.provider
{
	/// <summary>
	/// Links the settings of the DigiLED function being edited with the configuration controls;
	/// keys are the field paths of its DigiLEDFunction* message ("speed", "color.2.red"). The
	/// derived providers serve other parts of the DigiLED configuration the same way.
	/// </summary>
	public class DigiLEDDataProvider : IDataProvider
	{
		public DigiLEDDataProvider()
		{
			DigiLEDManager.getInstance().DigiLEDConfigAvailable += OnDigiLEDConfigAvailable;
			DigiLEDManager.getInstance().DigiLEDConfigChanged += OnDigiLEDConfigChanged;
			DigiLEDManager.getInstance().FunctionListChanged += OnDigiLEDConfigChanged;
		}

		public virtual string getCommunicationProviderName()
		{
			return "digiled";
		}

		/// <summary>
		/// The settings of the function being edited, null for none or a function without its
		/// own message.
		/// </summary>
		protected virtual IMessageData getData()
		{
			DigiLEDFunctionItem item = DigiLEDManager.getInstance().currentEditingFuncion;
			if(item == null)
			{
				return null;
			}
			IMessageData data = null;
			int id = item.function.id;
			if(id == 9)
			{
				data = new DigiLEDFunctionMulticolorRunningLight();
			}
			else if(id == 10)
			{
				data = new DigiLEDFunctionMulticolorDimming();
			}
			else if(id == 11)
			{
				data = new DigiLEDFunctionColorPattern();
			}
			if((data == null) || (item.data.Length != data.getSize()))
			{
				return null;
			}
			data.fromBuffer(item.data, 0);
			return data;
		}

		protected virtual void storeData(IMessageData data)
		{
			DigiLEDManager.getInstance().currentEditingFuncion.data = data.getBuffer();
		}

		public long getValue(string key)
		{
			return ReflectionHelper.analyse("", getData())[key];
		}

		public void setValue(string key, long value)
		{
			IMessageData data = getData();
			if(ReflectionHelper.setAttribute(key, value, data))
			{
				storeData(data);
				DigiLEDManager.getInstance().fireDigiLEDConfigChanged();
			}
		}

		public long getDefaultValue(string key)
		{
			IMessageData defaults = (IMessageData)Activator.CreateInstance(getData().GetType());
			try
			{
				defaults.setDefaultValues();
			}
			catch(Exception)
			{
				// a message without default values (the function header): the tooltips show 0
				return 0;
			}
			return ReflectionHelper.analyse("", defaults)[key];
		}

		public long getMinValue(string key)
		{
			return MessageFactory.getInstance().getMessage(getData().getName()).getField(key).getMinValue();
		}

		public long getMaxValue(string key)
		{
			return MessageFactory.getInstance().getMessage(getData().getName()).getField(key).getMaxValue();
		}

		public string getName(string key)
		{
			return StringResource.getString("digiled." + key);
		}

		public string getDescription(string key)
		{
			return StringResource.getString("digiled." + key + ".info");
		}

		public string getItemName(string key, long id)
		{
			return getName(key + "_" + id.ToString());
		}

		public string getItemDescription(string key, long id)
		{
			return getDescription(key + "_" + id.ToString());
		}

		public event EventHandler ValueAvailable;
		public event EventHandler ValueChange;

		public void fireValueAvailable()
		{
			if(ValueAvailable != null)
			{
				ValueAvailable(this, null);
			}
		}

		private void OnDigiLEDConfigAvailable(object sender, EventArgs e)
		{
			fireValueAvailable();
		}

		private void OnDigiLEDConfigChanged(object sender, EventArgs e)
		{
			if(ValueChange != null)
			{
				ValueChange(sender, e);
			}
		}
	}
}
