/*
 * Loads an action converter assembly from disk and registers or unregisters, with the server
 * client, the converter mappings that its types declare through NoahActionConverterInstall
 * attributes. Both methods follow one path: check that the file exists, connect as
 * NoahAppType.USER5 to get a session handle, load the assembly with Assembly.LoadFrom, read each
 * type's own (non-inherited) attributes, and make one client call per data type listed in each
 * attribute. Any exception is logged and rethrown, and the finally block releases the handle when
 * the connection produced a client.
 */
using Privevex.Noah.ClientIF;
using log4net;
using log = log4net;
using System;
using System.IO;
using System.Reflection;
using NoahDataInterfaces;

namespace NoahConfig
{
	class NoahActionConverterInstaller
	{
		/// <summary>
		/// A missing file is only logged as an error and the method returns normally without
		/// connecting, so a caller cannot tell it from success by exceptions.
		/// </summary>
		static internal void install(string filename)
		{ // Install Action converter mapping
			NoahClientConnect cnn = null;
			INoahClient client = null;
			int lHandle = 0;

			try
			{
				if (File.Exists(filename))
				{
					cnn = new NoahClientConnect();
					// The handle from Connect must be passed to every client call and to
					// Disconnect; it stays 0 if Connect throws.
					client = cnn.Connect(null, NoahAppType.USER5, out lHandle);

					Assembly assNew = Assembly.LoadFrom(filename);
					Type[] aTypes = assNew.GetTypes();
					log.l.log.InfoFormat("Register ActionConverter {0}", filename);
					// Loop over all action converters in the assembly
					foreach (Type type in aTypes)
					{
						object[] attributes = type.GetCustomAttributes(typeof(NoahActionConverterInstall), false);
						// Loop over all NoahActionConverterInstall attributes
						foreach (object attr in attributes)
						{
							NoahActionConverterInstall actionConverterInstall = attr as NoahActionConverterInstall;
							if (actionConverterInstall != null)
							{
								// Install action converter for all datatypes in NoahActionConverterInstall
								foreach (short dataType in actionConverterInstall.DataTypes)
								{
									log.l.log.InfoFormat("DataType {0}, FromFormat={1}, ToFormat={2}, Validate={3}", dataType, actionConverterInstall.FromFormat, actionConverterInstall.ToFormat, actionConverterInstall.Validate);
									// Each listed data type is a separate registration of the same
									// file path for NoahVersionType.ALL, so an attribute with
									// three data types makes three calls.
									client.RegisterActionConverter(lHandle, NoahVersionType.ALL, filename, dataType, actionConverterInstall.FromFormat, actionConverterInstall.ToFormat, actionConverterInstall.Validate);
								}
							}
							else
								log.l.log.ErrorFormat("attr == null");
						}
					}
				}
				else
					log.l.log.ErrorFormat("ActionConverter not found {0}", filename);
			}
			catch (Exception e)
			{
				log.l.log.Error(e);
				// The bare throw keeps the original stack trace, so the caller still sees the
				// failure after it has been logged.
				throw;
			}
			finally
			{
				// Both checks are needed because cnn is set before Connect runs, so a throw inside
				// Connect leaves cnn set but client null and no handle to release.
				if (cnn != null && client != null)
					cnn.Disconnect(lHandle);
			}
		}

		/// <summary>
		/// Follows the same steps as install, but the unregister call is given only the data type,
		/// the two formats and the Validate flag, with no file path or version type.
		/// </summary>
		internal static void Uninstall(string filename)
		{
			// Uninstall Action converter mapping
			NoahClientConnect cnn = null;
			INoahClient client = null;
			int lHandle = 0;

			try
			{
				if (File.Exists(filename))
				{
					cnn = new NoahClientConnect();
					client = cnn.Connect(null, NoahAppType.USER5, out lHandle);

					Assembly assNew = Assembly.LoadFrom(filename);
					Type[] aTypes = assNew.GetTypes();
					log.l.log.InfoFormat("Unregister ActionConverter {0}", filename);
					// Loop over all action converters in the assembly
					foreach (Type type in aTypes)
					{
						object[] attributes = type.GetCustomAttributes(typeof(NoahActionConverterInstall), false);
						// Loop over all NoahActionConverterInstall attributes
						foreach (object attr in attributes)
						{
							NoahActionConverterInstall actionConverterInstall = attr as NoahActionConverterInstall;
							if (actionConverterInstall != null)
							{
								// Uninstall action converter for all datatypes in NoahActionConverterInstall
								foreach (short dataType in actionConverterInstall.DataTypes)
								{
									log.l.log.InfoFormat("DataType {0}, FromFormat={1}, ToFormat={2}, Validate={3}", dataType, actionConverterInstall.FromFormat, actionConverterInstall.ToFormat, actionConverterInstall.Validate);
									client.UnregisterActionConverter(lHandle, dataType, actionConverterInstall.FromFormat, actionConverterInstall.ToFormat, actionConverterInstall.Validate);
								}
							}
							else
								log.l.log.ErrorFormat("attr == null");
						}
					}
				}
				else
					log.l.log.ErrorFormat("ActionConverter not found {0}", filename);
			}
			catch (Exception e)
			{
				log.l.log.Error(e);
				throw;
			}
			finally
			{
				if (cnn != null && client != null)
					cnn.Disconnect(lHandle);
			}
		}
	}
}
