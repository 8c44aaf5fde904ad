using System;
using System.Collections.Generic;
using System.Linq;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.pages.digiled.function.management
{
	/// <summary>
	/// The DigiLED configuration of the device: ten profiles, each a list of functions. In the
	/// message's config block the functions stand one after another, profile by profile, each
	/// "size" bytes long: its DigiLEDFunction header followed by its settings, as the
	/// DigiLEDFunction* messages hold them.
	/// </summary>
	public class DigiLEDManager
	{
		public const int PROFILECOUNT = 10;

		private static DigiLEDManager instance;

		public event EventHandler DigiLEDConfigChanged;
		public event EventHandler DigiLEDConfigAvailable;
		public event EventHandler FunctionListChanged;

		public DigiLEDConfigMessage DigiLEDConfig = new DigiLEDConfigMessage();
		/// <summary>
		/// false when the device gave no DigiLED configuration.
		/// </summary>
		public bool DigiLEDAvailable;
		public List<DigiLEDProfile> profiles = new List<DigiLEDProfile>();
		public DigiLEDProfile currentEditingProfile;
		public DigiLEDFunctionItem currentEditingFuncion;

		/// <summary>
		/// The configuration as the device holds it, to tell whether the edited one differs.
		/// </summary>
		private byte[] deviceConfig;

		public static DigiLEDManager getInstance()
		{
			if(instance == null)
			{
				instance = new DigiLEDManager();
			}
			return instance;
		}

		public static void dispose()
		{
			instance = null;
		}

		public void readDigiLEDConfiguration()
		{
			Message reply = DriveIlluminationDevice.getInstance().sendMessageAndReceive(DigiLEDConfigMessage.GETDIGILEDCONFIG, null, true, false);
			DigiLEDAvailable = (reply != null) && (reply.messageID == DigiLEDConfigMessage.GETDIGILEDCONFIG) && (reply.data != null) && (reply.data.Length == DigiLEDConfigMessage.SIZE);
			DigiLEDConfig = DigiLEDAvailable ? new DigiLEDConfigMessage(reply.data) : new DigiLEDConfigMessage();

			profiles = new List<DigiLEDProfile>();
			int position = 0;
			for(int p = 0; p < PROFILECOUNT; p++)
			{
				DigiLEDProfile profile = new DigiLEDProfile();
				for(int f = 0; f < DigiLEDConfig.profile[p].functioncount; f++)
				{
					DigiLEDFunction function = new DigiLEDFunction();
					function.fromBuffer(DigiLEDConfig.config, position);
					if(function.size < DigiLEDFunction.SIZE)
					{
						throw new Exception("invalid DigiLED function size " + function.size);
					}
					DigiLEDFunctionItem item = new DigiLEDFunctionItem();
					item.data = NumberConvert.getBuffer(DigiLEDConfig.config, position, function.size);
					position += function.size;
					profile.functions.Add(item);
				}
				profiles.Add(profile);
			}
			currentEditingProfile = profiles[0];
			currentEditingFuncion = currentEditingProfile.functions.FirstOrDefault();
			deviceConfig = getConfigBuffer();
			fire(DigiLEDConfigAvailable);
		}

		/// <summary>
		/// Sends the configuration; nothing to send to a device without DigiLEDs.
		/// </summary>
		public void sendDigiLEDConfiguration()
		{
			if(!DigiLEDAvailable)
			{
				return;
			}
			byte[] buffer = getConfigBuffer();
			DriveIlluminationDevice.getInstance().sendMessageAndReceive(DigiLEDConfigMessage.SETDIGILEDCONFIG, buffer);
			deviceConfig = buffer;
			fire(DigiLEDConfigChanged);
		}

		/// <summary>
		/// Empties every profile (not sent yet).
		/// </summary>
		public void resetConfig()
		{
			foreach(DigiLEDProfile profile in profiles)
			{
				profile.functions.Clear();
			}
			foreach(DigiLEDConfigProfile profile in DigiLEDConfig.profile)
			{
				profile.activation = 0;
			}
			currentEditingFuncion = null;
			fire(FunctionListChanged);
			fire(DigiLEDConfigChanged);
		}

		public bool isDigiLEDConfigurationChanged()
		{
			return (deviceConfig != null) && !deviceConfig.SequenceEqual(getConfigBuffer());
		}

		/// <summary>
		/// What a function's config page asks for (its Tag): "delete" removes the function from the
		/// profile being edited, "up" and "down" move it one place.
		/// </summary>
		public void changeFunctionList(DigiLEDFunctionItem item, string action)
		{
			List<DigiLEDFunctionItem> functions = currentEditingProfile.functions;
			int pos = functions.IndexOf(item);
			int target = (action == "up") ? pos - 1 : ((action == "down") ? pos + 1 : pos);
			if(pos < 0)
			{
				return;
			}
			if(action == "delete")
			{
				functions.RemoveAt(pos);
				currentEditingFuncion = functions.FirstOrDefault();
			}
			else if((target != pos) && (target >= 0) && (target < functions.Count))
			{
				functions[pos] = functions[target];
				functions[target] = item;
			}
			fire(FunctionListChanged);
		}

		public void fireDigiLEDConfigChanged()
		{
			fire(DigiLEDConfigChanged);
		}

		/// <summary>
		/// The message as it is sent: each profile's function count and the functions packed into
		/// the config block.
		/// </summary>
		private byte[] getConfigBuffer()
		{
			List<byte> config = new List<byte>();
			for(int p = 0; p < profiles.Count; p++)
			{
				DigiLEDConfig.profile[p].functioncount = profiles[p].functions.Count;
				foreach(DigiLEDFunctionItem item in profiles[p].functions)
				{
					DigiLEDFunction function = item.function;
					function.size = item.data.Length;
					item.setFunction(function);
					config.AddRange(item.data);
				}
			}
			if(config.Count > DigiLEDConfigMessage.CONFIG_SIZE)
			{
				throw new Exception("DigiLED configuration too big (" + config.Count + " bytes)");
			}
			DigiLEDConfig.configsize = config.Count;
			config.AddRange(new byte[DigiLEDConfigMessage.CONFIG_SIZE - config.Count]);
			DigiLEDConfig.config = config.ToArray();
			return DigiLEDConfig.getBuffer();
		}

		private void fire(EventHandler handler)
		{
			if(handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// The functions of one DigiLED profile, in the order the device runs them.
	/// </summary>
	public class DigiLEDProfile
	{
		public List<DigiLEDFunctionItem> functions = new List<DigiLEDFunctionItem>();

		public int functionListCount
		{
			get { return functions.Count; }
		}

		public int getFunctionPos(DigiLEDFunctionItem function)
		{
			return functions.IndexOf(function);
		}
	}

	/// <summary>
	/// One function of a profile as the device stores it: header and settings.
	/// </summary>
	public class DigiLEDFunctionItem
	{
		public byte[] data;

		public DigiLEDFunction function
		{
			get
			{
				DigiLEDFunction header = new DigiLEDFunction();
				header.fromBuffer(data, 0);
				return header;
			}
		}

		public void setFunction(DigiLEDFunction header)
		{
			Array.Copy(header.getBuffer(), data, DigiLEDFunction.SIZE);
		}
	}
}
