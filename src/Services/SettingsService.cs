/*
 * Loads, caches and saves application settings as XML in the user's ApplicationData folder,
 * encrypted through CryptoService. Two copies exist: Settings is the applied one, read lazily from
 * disk, and Cached is an editable clone. Apply copies cached into applied and raises
 * SettingsApplied; Reset copies back the other way and raises SettingsReseted. Save persists only
 * the applied copy. Other methods read small encrypted files under the setup directory to build
 * affiliate URLs, which also query license state.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;

using PrivacyGuard.Configuration;
using PrivacyGuard.Common.Services;

namespace PrivacyGuard.Services
{
	public abstract class SettingsService 
	{
		/// <summary>
		/// Nothing in this class changes the flag, so the encrypted read and write branches are the
		/// ones taken.
		/// </summary>
		private static bool _encryptSettings = true;
		/// <summary>
		/// Created on first use and reused for every later read and write.
		/// </summary>
		private static XmlSerializer _serializer = null;		
		private static ApplicationSettings _cachedSettings = null;
		private static ApplicationSettings _appliedSettings = null;

		public static ApplicationSettings Settings
		{
			get
			{
				// The first access calls Read, which may create the settings file from the
				// embedded default before parsing it.
				if (_appliedSettings == null)
					SettingsService.Read();
				return _appliedSettings;
			}
		}

		public static ApplicationSettings Cached
		{
			get
			{
				// The clone is taken only once. Later edits go to this same object and reach
				// Settings only through Apply.
				if (_cachedSettings == null)
					_cachedSettings = 
						(ApplicationSettings)SettingsService.Settings.Clone();
				return _cachedSettings;
			}
		}

		private static XmlSerializer Serializer
		{
			get 
			{
				if (_serializer == null)
					_serializer = new XmlSerializer(
						typeof(ApplicationSettings));
				return _serializer;
			}
		}

		public static event EventHandler SettingsApplied;
		public static event EventHandler SettingsReseted;

		#region Constructors

		static SettingsService()
		{
            // Each completed scan rewrites the stats file. The new ScheduleService instance is not
            // kept.
            CleanupService.ScanCompleted += new EventHandler( SaveCleanupStats );
            new ScheduleService();
		}

		#endregion

		#region Public Methods
		
		public static void Apply()
		{
			// Until Cached has been accessed there is nothing to apply, and no event is raised.
			if (_cachedSettings != null)
			{
				_appliedSettings = (ApplicationSettings)_cachedSettings.Clone();
				OnSettingsApplied();
			}
		}

		public static void Reset()
		{
			if (_appliedSettings != null)
			{
				_cachedSettings = 
					(ApplicationSettings)_appliedSettings.Clone();
				OnSettingsReseted();
			}
		}

		public static void Save()
		{	
			// Before settings have been read this does nothing. Only the applied copy is written,
			// so unapplied edits in Cached are lost.
			if (_appliedSettings != null)
			{
				string filename = Environment.GetFolderPath(
					Environment.SpecialFolder.ApplicationData);

				filename = Path.Combine(filename, 
					PrivacyGuard.Properties.Settings.Default.SetupFilename);

				using (StreamWriter writer = new StreamWriter(filename))
				{
					if (_encryptSettings)
					{
						// The XML is serialized to memory and turned into a UTF-8 string so the
						// whole document can be encrypted as text.
						MemoryStream stream = new MemoryStream();
						SettingsService.Serializer.Serialize(stream,
							_appliedSettings);

						string output = Encoding.UTF8.GetString(
							stream.ToArray());
						stream.Close();

						string encoded = CryptoService.Encrypt(output,
							String.Empty);

						writer.Write(encoded);
					}
					else
					{
						SettingsService.Serializer.Serialize(writer,
							_appliedSettings);
					}
					writer.Close();
				}
			}
		}

		public static void Read()
		{
			if (_appliedSettings == null)
			{
				string filename = Environment.GetFolderPath(
						Environment.SpecialFolder.ApplicationData);

                filename = Path.Combine( filename, PrivacyGuard.Properties.Settings.Default.SetupFilename);

				// True when the file existed before this call. A broken existing file is deleted
				// and read again from the embedded default; if that fresh copy also fails, the
				// error is rethrown so the recursion stops after one retry.
				bool createFile = true;
				if (!File.Exists(filename))
				{
					CreateSetupFile(filename);
					createFile = false;
				}

				try
				{
					using (StreamReader reader = new StreamReader(filename))
					{
						if (_encryptSettings)
						{
							string encoded = reader.ReadToEnd();
							string decoded = CryptoService.Decrypt(encoded,
								String.Empty);

							StringReader stringReader = new StringReader(
								decoded);

							_appliedSettings = (ApplicationSettings)
									SettingsService.Serializer.Deserialize(
									stringReader);
							stringReader.Close();
						}
						else
						{
							_appliedSettings = (ApplicationSettings)
								SettingsService.Serializer.Deserialize(
								reader);
						}
						
						reader.Close();
					}
				}
				catch
				{
					if (createFile)
					{
						_appliedSettings = null;
						File.Delete(filename);
						SettingsService.Read();
					}
					else
					{
						throw;
					}
				}

                // Schedules missing from the file are filled with presets in memory; they reach
                // disk only on Save.
                if (_appliedSettings.CleanupSchedule == null)
                {
					_appliedSettings.CleanupSchedule = 
						CreateCleanupSchedulePreset();
                }

                if (_appliedSettings.UpdatesSchedule == null)
                {
					_appliedSettings.UpdatesSchedule = 
						CreateUpdatesSchedulePreset();
                }
            }
		}

		private static void CreateSetupFile( string filename )
		{
			// If the resource is null, no file is created, and the following read throws
			// FileNotFoundException, which is rethrown because createFile is false.
			byte[] stockBytes = PrivacyGuard.Properties.Resources.Setup;
			if(stockBytes != null)
			{
				string directory = Path.GetDirectoryName(filename);
				if(!Directory.Exists(directory))
				{
					Directory.CreateDirectory( directory );
				}
			
				using (FileStream stream = new FileStream( 
					filename, System.IO.FileMode.Create, FileAccess.Write))
				{					
					BinaryWriter writer = new BinaryWriter(stream);
					writer.Write(stockBytes, 0, stockBytes.Length );
					writer.Close();
					stream.Close();
				}
			}
		}

		#endregion

		#region Private Static Methods

		/// <summary>
		/// Overwrites the stats file with the encrypted scan count after each scan. Every error is
		/// swallowed, including a null CleanupSettings.
		/// </summary>
		private static void SaveCleanupStats( object sender, 
			EventArgs e )
		{
			try
			{
				string filename = Environment.GetFolderPath(
					Environment.SpecialFolder.ApplicationData);
                    filename = Path.Combine( filename, PrivacyGuard.Properties.Settings.Default.StatsFilename);
                
					using (StreamWriter writer = new StreamWriter(
					filename))
					{
						string encoded = CryptoService.Encrypt( 
							CleanupService.CleanupSettings.ScannedCount 
							+ String.Empty, String.Empty);

						writer.Write(encoded);
						writer.Close();
					}
            } 
			catch 
			{
            }
            
		}

		private static ScheduleSettings CreateCleanupSchedulePreset()
		{
			ScheduleSettings cleanupSchedule = new ScheduleSettings();
			cleanupSchedule.Enabled = false;
			// The executable is expected beside the calling assembly. This path is unquoted and
			// gets DefaultSwitch as arguments, unlike the updates preset.
			cleanupSchedule.FilePath = Path.Combine(
				Path.GetDirectoryName(
				System.Reflection.Assembly.GetCallingAssembly().Location),
                    PrivacyGuard.Properties.Settings.Default.ExecutableFilename);

			cleanupSchedule.Args = PrivacyGuard.Properties.Settings.Default.DefaultSwitch;
			cleanupSchedule.Modifier = 1;
			cleanupSchedule.Schedule = ScheduleType.DAILY;
			cleanupSchedule.StartTime = DateTime.Now;
			cleanupSchedule.TaskName = PrivacyGuard.Properties.Settings.Default.ScheduleName;
			return cleanupSchedule;
		}

		private static ScheduleSettings CreateUpdatesSchedulePreset()
		{
			ScheduleSettings updatesSchedule = new ScheduleSettings();
			updatesSchedule.Enabled = false;
			// The path is wrapped in double quotes, and no Args are set.
			updatesSchedule.FilePath = String.Format("\"{0}\"",
				Path.Combine(
				Path.GetDirectoryName(
				System.Reflection.Assembly.GetCallingAssembly().Location),
                    PrivacyGuard.Properties.Settings.Default.ExecutableFilename));

			updatesSchedule.Modifier = 1;
			updatesSchedule.Schedule = ScheduleType.HOURLY;
			updatesSchedule.StartTime = DateTime.Now;
			// The " Updates" suffix keeps this task name distinct from the cleanup task.
			updatesSchedule.TaskName = PrivacyGuard.Properties.Settings.Default.ScheduleName + " Updates";
			return updatesSchedule;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Copies the setup file's text into the profile file, encrypting it again; the setup file
		/// is normally already encrypted. Every error is swallowed.
		/// </summary>
		protected static void Create()
		{
			try
			{
				string filename = Environment.GetFolderPath(
				Environment.SpecialFolder.ApplicationData);

                filename = Path.Combine(filename, PrivacyGuard.Properties.Settings.Default.SetupFilename);

				string setup = null;
				using (StreamReader reader = new StreamReader(filename))
				{
					setup = reader.ReadToEnd();
					reader.Close();
				}

				filename = Environment.GetFolderPath(
				Environment.SpecialFolder.ApplicationData);

                filename = Path.Combine(filename, PrivacyGuard.Properties.Settings.Default.ProfileFilename);
				
                using (FileStream stream = new FileStream(filename, System.IO.FileMode.Create, FileAccess.Write))
				{
					StreamWriter writer = new StreamWriter(stream);
					string encoded = CryptoService.Encrypt(setup, String.Empty);
					writer.Write(encoded);
					writer.Close();
				}
			}
			catch
			{

            }
		}

		#endregion

		/// <summary>
		/// Gets the url for the affiliate's BUY NOW link.
		/// </summary>
		public static string GetBuyNowUrl()
		{
            string url = GetAffilateId(PrivacyGuard.Properties.Settings.Default.BuyNowUriFile);
            return BuildAffilateUrl(url);
        }

		/// <summary>
		/// Gets the cookie pattern for registered users.
		/// </summary>
		public static string GetCookieFilesPattern()
		{
			// Returned as read, without going through BuildAffilateUrl.
			return GetAffilateId(PrivacyGuard.Properties.Settings.Default.CookiesPatternFile);
		}

		/// <summary>
		/// Gets the url for the affiliate's Home link.
		/// </summary>
		public static string GetHomeSiteUrl()
		{
			string url = GetAffilateId(PrivacyGuard.Properties.Settings.Default.HomeSiteFile);
            return BuildAffilateUrl(url);
        }

		/// <summary>
		/// Gets the url for the affiliate's Help link.
		/// </summary>
		public static string GetHelpUrl()
		{
            string url = GetAffilateId(PrivacyGuard.Properties.Settings.Default.HelpSiteFile);
            return BuildAffilateUrl(url);
        }

		/// <summary>
		/// Gets the mail address for the affiliate's email support.
		/// </summary>
		public static string GetMailToAddress()
		{
			return GetAffilateId(PrivacyGuard.Properties.Settings.Default.MailToFile);
		}

		/// <summary>
		/// Gets the url for the affiliate's Report an Install link.
		/// </summary>
		public static string GetReportInstallUrl()
		{
            string url = GetAffilateId(PrivacyGuard.Properties.Settings.Default.ReportInstallFile);
            return BuildAffilateUrl(url);
		}

		/// <summary>
		/// Gets the url for the affiliate's Uninstall link.
		/// </summary>
		public static string GetUninstallUrl()
		{
            string url = GetAffilateId(PrivacyGuard.Properties.Settings.Default.UninstallUrlFile);
            return BuildAffilateUrl(url);
		}

        /// <summary>
        /// Gets the url for the affiliate's Registered page.
        /// </summary>
        public static string GetRegisteredUrl()
        {
            string url = GetAffilateId(PrivacyGuard.Properties.Settings.Default.RegisteredPagePath);
            return BuildAffilateUrl(url);
        }

		/// <summary>
		/// Gets the url for the home site's Update Check.
		/// </summary>
		public static string GetUpdateUrl()
		{
			string url = GetAffilateId(PrivacyGuard.Properties.Settings.Default.UpdateUrlFile);
            return BuildAffilateUrl(url);
		}
		
		#region hard code url affilate

		/// <summary>
		/// Returns null for a null or empty base URL. The affiliate name and ID are each taken as
		/// the first space-separated word of their decrypted files. A value with no space falls
		/// back to the defaults: "Acme 123" gives "Acme", while "Acme" alone gives "PrivacyGuard".
		/// </summary>
		public static string BuildAffilateUrl(string url)
		{
			if (url == null || url == String.Empty)
				return null;

			#region Default affilate uri

			string affName = GetAffilateId(PrivacyGuard.Properties.Settings.Default.AffliateIdFile);
			if (affName == null || affName == String.Empty || affName.IndexOf(' ') == -1)
			{
                affName = "PrivacyGuard";
            }
            else
            {
				affName = affName.Split(' ')[0];
			}

			string affId = GetAffilateId(PrivacyGuard.Properties.Settings.Default.SerialIdFile);
			if (affId == null || affId == String.Empty || affId.IndexOf(' ') == -1)
			{
				affId = "6";
			}
			else
			{
				affId = affId.Split(' ')[0];
			}

			// Each URL build calls IsGlobaLicenseValid, which may read the registry, scan cookie
			// files, apply a license and delete a file.
			string licensed = LicenseService.IsGlobaLicenseValid() ? "&License={3}" : String.Empty;
			
			// Trailing '/' and '?' characters are trimmed before the pattern is appended. Its
			// arguments are affiliate name, affiliate ID, assembly version and the license
			// fragment.
			string buildUrl = url.TrimEnd('/', '?') + String.Format(PrivacyGuard.Properties.Settings.Default.AffiliateUrlPattern,
				affName,
				affId,
				Assembly.GetExecutingAssembly().GetName().Version,
				licensed);

			#endregion
			
			return buildUrl;
		}
		
		/// <summary>
		/// Returns the decrypted file contents, or null when the file is missing or cannot be read
		/// or decrypted.
		/// </summary>
		private static string GetAffilateId(string shortFileName)
		{
			string id = null;
			try
			{
				string fileName = GetPathName(shortFileName);
				if (File.Exists(fileName))
				{
					using (StreamReader reader = new StreamReader(fileName))
					{
						id = CryptoService.Decrypt(reader.ReadToEnd(),
							String.Empty);
					}
				}
			}
			catch
			{
            }

			return id;
        }

		public static string GetPathName(string shortFileName)
		{
			string applicationDataPath = 
					Environment.GetFolderPath(
					Environment.SpecialFolder.ApplicationData);
	
			// SetupDirectory and the short name are joined by plain concatenation, so any
			// separator between them must come from SetupDirectory.
			applicationDataPath = Path.Combine(applicationDataPath,
                PrivacyGuard.Properties.Settings.Default.SetupDirectory + shortFileName);
			return applicationDataPath;
        }
		#endregion

		#region Events

		private static void OnSettingsApplied()
		{
			// Raised with a null sender because the service is static.
			if (SettingsApplied != null)
				SettingsApplied( null, EventArgs.Empty );
		}

		private static void OnSettingsReseted()
		{
			if (SettingsReseted != null)
				SettingsReseted( null, EventArgs.Empty );
        }
		#endregion



	}
}
