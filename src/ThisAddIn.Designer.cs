using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Newtonsoft.Json;
using Rain.AIAssistant;
using Rain.Data;
using Rain.Data.Conf;
using Rain.Definations;
using Rain.PPTalk;
using Rain.Problem;
using Rain.Video;
using File = System.IO.File;
using Path = System.IO.Path;
using Presentation = Microsoft.Office.Interop.PowerPoint.Presentation;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Slide = Microsoft.Office.Interop.PowerPoint.Slide;

namespace Rain;

[StartupObject(0)]
[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
{
	public Dictionary<Presentation, RainTaskPanes> taskPaneTable = new Dictionary<Presentation, RainTaskPanes>();

	public Dictionary<Presentation, bool> PreprocessFlagTable = new Dictionary<Presentation, bool>();

	public Dictionary<Presentation, Cards> CardsTable = new Dictionary<Presentation, Cards>();

	public Dictionary<Presentation, MOOCVideoButtons> RainVideoButtonStripTable = new Dictionary<Presentation, MOOCVideoButtons>();

	public Dictionary<Presentation, BlankSideBox> ProblemSideBoxTable = new Dictionary<Presentation, BlankSideBox>();

	public Dictionary<Presentation, InteractionButtons> InteractionButtonStripTable = new Dictionary<Presentation, InteractionButtons>();

	public Dictionary<Presentation, long> PresOpenedAtTable = new Dictionary<Presentation, long>();

	public Dictionary<Slide, RainProblem> ProblemTable = new Dictionary<Slide, RainProblem>();

	public Dictionary<Slide, AIInteractions> AIInteractionsTable = new Dictionary<Slide, AIInteractions>();

	public Dictionary<Presentation, InteractionAssistant> AIAssistantCardsTable = new Dictionary<Presentation, InteractionAssistant>();

	public Dictionary<string, Dictionary<Presentation, Lesson.Presentation>> LessonSlideShowTables = new Dictionary<string, Dictionary<Presentation, Lesson.Presentation>>();

	public Dictionary<string, Dictionary<Slide, Lesson.Slide>> LessonSlideTables = new Dictionary<string, Dictionary<Slide, Lesson.Slide>>();

	public RainLocalConfig LocalConfig = new RainLocalConfig();

	internal int updateInterval = 10000;

	internal int LocalSlideNavInterval = 2500;

	internal int LocalSlideWidth4Export = 1280;

	public bool LocalShowDanmuAnim = true;

	public IntPtr ExeMainHWnd = IntPtr.Zero;

	public int SwitchingConfigIndexTo = -1;

	public IntPtr ExeHWnd = IntPtr.Zero;

	public IntPtr ExeChildHWnd = IntPtr.Zero;

	private bool _sliceSend = true;

	private bool _sliceSend_Last = true;

	public Dictionary<int, int> EffectHash = new Dictionary<int, int>();

	public Dictionary<int, int> AutoEffectHash = new Dictionary<int, int>();

	public Dictionary<Presentation, Shape> selectedShapeTable = new Dictionary<Presentation, Shape>();

	public Dictionary<Presentation, ShapeRange> selectedShapeRangeTable = new Dictionary<Presentation, ShapeRange>();

	public Dictionary<Presentation, RainProblem> selectedProblemTable = new Dictionary<Presentation, RainProblem>();

	public Dictionary<string, string> _problemSettingsPicturePaths = new Dictionary<string, string>();

	public Dictionary<string, string> _videoBackgroundPicturePaths = new Dictionary<string, string>();

	public Dictionary<string, string> _audioBackgroundPicturePaths = new Dictionary<string, string>();

	public Dictionary<string, string> _toolkitBackgroundPicturePaths = new Dictionary<string, string>();

	private Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

	public Dictionary<string, string> FontUrlHash = new Dictionary<string, string>();

	public Dictionary<string, string> FontHash = new Dictionary<string, string>();

	public Dictionary<string, List<char>> FontStrHash = new Dictionary<string, List<char>>();

	public Dictionary<Presentation, List<KeyValuePair<Slide, Lesson.SlideShowTransition>>> _SlideShowHash = new Dictionary<Presentation, List<KeyValuePair<Slide, Lesson.SlideShowTransition>>>();

	public int _slideSequenceStep = -1;

	public IntPtr _kwaiUpdateEventHandler = IntPtr.Zero;

	private string _curKwaiVersion;

	private VersionItem _newKwaiVersion;

	private string _kwaiUpdatePath;

	private string _kwaiUpdateResult;

	private bool _kwaiUpdateWaiting;

	private string[] _sendHeartBeat = new string[2];

	private string[] _receiveHeartBeat = new string[2];

	private DateTime _heartBeat0At = DateTime.MinValue;

	private static readonly DateTime s_baseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private object missing = Type.Missing;

	private static string sm_appVerStr = null;

	private void TryLogHeartBeatOnly4Period(DateTime hbNow, LogLevel logLevel)
	{
		if (_heartBeat0At != DateTime.MinValue)
		{
			if (!string.IsNullOrEmpty(_sendHeartBeat[0]))
			{
				if ((hbNow - _heartBeat0At).TotalSeconds > 300.0)
				{
					_heartBeat0At = DateTime.MinValue;
					log("No other message but HeartBeat within the past 5 minutes.", logLevel, null);
				}
			}
			else
			{
				_heartBeat0At = DateTime.MinValue;
			}
		}
	}

	private void InternalStartup()
	{
		Startup += ThisAddIn_Startup;
		Shutdown += ThisAddIn_Shutdown;
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public ThisAddIn(Microsoft.Office.Tools.Factory factory, IServiceProvider serviceProvider)
		: base(factory, serviceProvider, "AddIn", "ThisAddIn")
	{
		Globals.Factory = factory;
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	protected override void Initialize()
	{
		base.Initialize();
		Application = base.GetHostItem<Microsoft.Office.Interop.PowerPoint.Application>(typeof(Microsoft.Office.Interop.PowerPoint.Application), "Application");
		Globals.ThisAddIn = this;
		System.Windows.Forms.Application.EnableVisualStyles();
		InitializeCachedData();
		InitializeControls();
		InitializeComponents();
		InitializeData();
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	protected override void FinishInitialization()
	{
		InternalStartup();
		OnStartup();
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	protected override void InitializeDataBindings()
	{
		BeginInitialization();
		BindToData();
		EndInitialization();
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	private void InitializeCachedData()
	{
		if (base.DataHost != null && base.DataHost.IsCacheInitialized)
		{
			base.DataHost.FillCachedData(this);
		}
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	private void InitializeData()
	{
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	private void BindToData()
	{
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	private void StartCaching(string MemberName)
	{
		base.DataHost.StartCaching(this, MemberName);
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	private void StopCaching(string MemberName)
	{
		base.DataHost.StopCaching(this, MemberName);
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	private bool IsCached(string MemberName)
	{
		return base.DataHost.IsCached(this, MemberName);
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	private void BeginInitialization()
	{
		BeginInit();
		CustomTaskPanes.BeginInit();
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	private void EndInitialization()
	{
		CustomTaskPanes.EndInit();
		EndInit();
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	private void InitializeControls()
	{
		CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	private void InitializeComponents()
	{
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	private bool NeedsFill(string MemberName)
	{
		return base.DataHost.NeedsFill(this, MemberName);
	}

	[DebuggerNonUserCode]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	protected override void OnShutdown()
	{
		CustomTaskPanes.Dispose();
		base.OnShutdown();
	}

	static ThisAddIn()
	{
	}

	private void AdjustAppVersionAction()
	{
		AdjustAppVersion();
	}

	private void UpdatePptVersion()
	{
		_pptVersion = GetApplicationVersion();
	}

	private void TrySlideShowSetting()
	{
		try
		{
			SlideShowSetting();
		}
		catch
		{
		}
	}

	private void SyncSlideShowTransitions()
	{
		Presentation presentation = null;
		try
		{
			if (IsLogin && ActiveLesson != null && !string.IsNullOrEmpty(ActiveLesson.Id))
			{
				presentation = Application.ActivePresentation;
			}
			foreach (KeyValuePair<Presentation, List<KeyValuePair<Slide, Lesson.SlideShowTransition>>> entry in _SlideShowHash)
			{
				try
				{
					if (entry.Key != presentation && entry.Value != null && entry.Value.Count > 0)
					{
						foreach (KeyValuePair<Slide, Lesson.SlideShowTransition> saved in entry.Value)
						{
							saved.Key.SlideShowTransition.EntryEffect = saved.Value.EntryEffect;
							saved.Key.SlideShowTransition.Duration = saved.Value.Duration;
						}
						entry.Value.Clear();
					}
				}
				catch
				{
				}
			}
			if (presentation == null)
			{
				_SlideShowHash.Clear();
			}
		}
		catch
		{
		}
		try
		{
			if (IsLogin && ActiveLesson != null && !string.IsNullOrEmpty(ActiveLesson.Id))
			{
				if (IsSlideShow || Application.ActivePresentation == null)
				{
					return;
				}
				if (!_SlideShowHash.ContainsKey(Application.ActivePresentation))
				{
					_SlideShowHash[Application.ActivePresentation] = new List<KeyValuePair<Slide, Lesson.SlideShowTransition>>();
				}
				int startingSlide = Application.ActivePresentation.SlideShowSettings.StartingSlide;
				int slideIndex = Application.ActiveWindow.Selection.SlideRange.SlideIndex;
				for (int index = _SlideShowHash[Application.ActivePresentation].Count - 1; index >= 0; index--)
				{
					try
					{
						KeyValuePair<Slide, Lesson.SlideShowTransition> savedTransition = _SlideShowHash[Application.ActivePresentation][index];
						if (savedTransition.Key.SlideIndex != startingSlide && savedTransition.Key.SlideIndex != slideIndex)
						{
							savedTransition.Key.SlideShowTransition.EntryEffect = savedTransition.Value.EntryEffect;
							savedTransition.Key.SlideShowTransition.Duration = savedTransition.Value.Duration;
							_SlideShowHash[Application.ActivePresentation].RemoveAt(index);
						}
					}
					catch
					{
						_SlideShowHash[Application.ActivePresentation].RemoveAt(index);
					}
				}
				foreach (Slide slide in Application.ActivePresentation.Slides)
				{
					if (slide.SlideShowTransition.EntryEffect == PpEntryEffect.ppEffectNone || slide.SlideShowTransition.Duration == 0.999f)
					{
						continue;
					}
					if (slide.SlideIndex != startingSlide && slide.SlideIndex != slideIndex)
					{
						continue;
					}
					bool found = false;
					foreach (KeyValuePair<Slide, Lesson.SlideShowTransition> saved in _SlideShowHash[Application.ActivePresentation])
					{
						if (saved.Key.SlideIndex == slide.SlideIndex)
						{
							saved.Value.EntryEffect = slide.SlideShowTransition.EntryEffect;
							saved.Value.Duration = slide.SlideShowTransition.Duration;
							found = true;
							break;
						}
					}
					if (!found)
					{
						Lesson.SlideShowTransition value = new Lesson.SlideShowTransition
						{
							EntryEffect = slide.SlideShowTransition.EntryEffect,
							Duration = slide.SlideShowTransition.Duration
						};
						_SlideShowHash[Application.ActivePresentation].Add(new KeyValuePair<Slide, Lesson.SlideShowTransition>(slide, value));
					}
					slide.SlideShowTransition.EntryEffect = PpEntryEffect.ppEffectNone;
					slide.SlideShowTransition.Duration = 0.999f;
				}
			}
			else
			{
				if (!_SlideShowHash.ContainsKey(Application.ActivePresentation))
				{
					return;
				}
				foreach (KeyValuePair<Slide, Lesson.SlideShowTransition> saved in _SlideShowHash[Application.ActivePresentation])
				{
					saved.Key.SlideShowTransition.EntryEffect = saved.Value.EntryEffect;
					saved.Key.SlideShowTransition.Duration = saved.Value.Duration;
				}
				_SlideShowHash[Application.ActivePresentation].Clear();
				_SlideShowHash.Remove(Application.ActivePresentation);
			}
		}
		catch
		{
		}
	}

	private void BuyCoursewareOnDispatcher()
	{
		Globals.ThisAddIn.Dispatcher.Invoke(delegate
		{
			BuyRainCoursewareNow();
		});
	}

	private void BuyCourseware()
	{
		BuyRainCoursewareNow();
	}

	private void ApplyMessageWindowBounds()
	{
		try
		{
			msgWin.Width = aWidth;
			msgWin.Height = aHeight;
			msgWin.Left = aLeft;
			msgWin.Top = aTop;
			msgForm.Width = aWidth;
			msgForm.Height = aHeight;
			msgForm.Left = aLeft;
			msgForm.Top = aTop;
		}
		catch
		{
		}
	}

	private void ActivateMessageWindow()
	{
		try
		{
			if (msgWin.Visibility == Visibility.Visible)
			{
				msgWin.Activate();
			}
		}
		catch
		{
		}
	}

	private void HideMessageWindow()
	{
		try
		{
			if (msgWin.Visibility == Visibility.Visible)
			{
				msgWin.Hide();
			}
		}
		catch
		{
		}
	}

	private void HideMessageForm()
	{
		if (msgForm != null)
		{
			msgForm.Hide();
		}
	}

	private void CheckSlideShowDone()
	{
		try
		{
			if (SlideShowWnd != null && SlideShowWnd.SlideShowWnd != null && SlideShowWnd.SlideShowWnd.View.State == PpSlideShowState.ppSlideShowDone)
			{
				RainMessager.WSSendQ(new { act = "blackpage" }, false);
				_slideShowDoneTimer.Stop();
			}
		}
		catch
		{
		}
	}

	private void SendShowFinished()
	{
		try
		{
			if (ActivePres != null)
			{
				if (!string.IsNullOrEmpty(ActivePres.PresentationId))
				{
					if (ActiveLesson != null && !string.IsNullOrEmpty(ActiveLesson.Id))
					{
						RainMessager.WSSendQ(new { act = "showfinished", lessonid = ActiveLesson.Id, sid = ActivePres.PresentationId, title = ActivePres.Title }, false);
					}
					else
					{
						RainMessager.WSSendQ(new { act = "showfinished", sid = ActivePres.PresentationId, title = ActivePres.Title }, false);
					}
					ActivePres = null;
				}
				else
				{
					RainMessager.WSSendQ(new { act = "showfinished", by = "exe", sid = ActivePres.PresGUID }, false);
					ActivePres = null;
				}
			}
			else
			{
				RainMessager.WSSendQ(new { act = "showfinished", by = "exe" }, false);
			}
		}
		catch
		{
		}
	}

	private void WaitForLogin()
	{
		WaitForEndOfLogin();
	}

	private void CheckKwaiUpdate()
	{
		try
		{
			_curKwaiVersion = null;
			_newKwaiVersion = null;
			_kwaiUpdatePath = null;
			string kwaiExecutable = RegistryHelpers.KUAISHOU_EXECUTABLE;
			if (!File.Exists(kwaiExecutable))
			{
				return;
			}
			try
			{
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(kwaiExecutable);
				if (versionInfo != null)
				{
					_curKwaiVersion = versionInfo.ProductVersion;
				}
			}
			catch
			{
			}
			if (string.IsNullOrEmpty(_curKwaiVersion))
			{
				return;
			}
			try
			{
				string directoryName = Path.GetDirectoryName(kwaiExecutable);
				_kwaiUpdatePath = Path.Combine(directoryName, "update.exe");
			}
			catch
			{
			}
			if (string.IsNullOrEmpty(_kwaiUpdatePath) || !File.Exists(_kwaiUpdatePath))
			{
				return;
			}
			VersionRet versionRet = null;
			try
			{
				CallRet versionCallRet = LoginUtils.GetVersionCallRet(true, 2);
				if (!versionCallRet.OK)
				{
					return;
				}
				try
				{
					versionRet = new VersionRet();
					JsonConvert.PopulateObject(versionCallRet.Response, versionRet);
					VersionItem stable = versionRet.Stable;
					if (stable == null || string.IsNullOrEmpty(stable.Version))
					{
						return;
					}
					_newKwaiVersion = versionRet.Stable;
					if (!_newKwaiVersion.ElderThan(_curKwaiVersion))
					{
						return;
					}
					bool resolved = false;
					CallRet tokenCallRet = Utils.PostJSON("/pc/ks_token", Globals.ThisAddIn.ActiveUser.Cookie, new { uid = Globals.ThisAddIn.ActiveUser.UserIdInt, auth = Globals.ThisAddIn.ActiveUser.Auth }, 8000, 0, 0, null, null);
					if (tokenCallRet != null && tokenCallRet.OK)
					{
						KwaiTokenRet kwaiTokenRet = new KwaiTokenRet();
						try
						{
							JsonConvert.PopulateObject(tokenCallRet.Response, kwaiTokenRet);
							if (kwaiTokenRet.OK && kwaiTokenRet.Data != null && !string.IsNullOrEmpty(kwaiTokenRet.Data.app_id) && !string.IsNullOrEmpty(kwaiTokenRet.Data.access_token))
							{
								try
								{
									string host = "https://open.kuaishou.com";
									CallRet releaseCallRet = Utils.GetJSON($"/openapi/sdk/live/releaseInfo?appVer={_curKwaiVersion}&productName=RAIN_CLASSROOM_LIVE_MATE&platform=WINDOWS_PC&app_id={kwaiTokenRet.Data.app_id}&access_token={kwaiTokenRet.Data.access_token}", Globals.ThisAddIn.ActiveUser.Cookie, 8000, 0, 0, null, host);
									if (releaseCallRet.OK)
									{
										KwaiVersionRet kwaiVersionRet = new KwaiVersionRet();
										JsonConvert.PopulateObject(releaseCallRet.Response, kwaiVersionRet);
										if (kwaiVersionRet.result == 0 && kwaiVersionRet.content != null && !string.IsNullOrEmpty(kwaiVersionRet.content.downloadUrl))
										{
											_newKwaiVersion.ChangeLog = kwaiVersionRet.content.message;
											_newKwaiVersion.DownloadURL = kwaiVersionRet.content.downloadUrl;
											_newKwaiVersion.Version = kwaiVersionRet.content.version;
											resolved = true;
										}
									}
								}
								catch
								{
								}
							}
						}
						catch
						{
						}
					}
					if (!resolved)
					{
						_newKwaiVersion.ChangeLog = string.Empty;
						_newKwaiVersion.DownloadURL = string.Empty;
						_newKwaiVersion.Version = _curKwaiVersion;
					}
				}
				catch
				{
				}
			}
			catch
			{
			}
		}
		catch
		{
		}
	}

	private static string EscapeQuotes(string value)
	{
		if (value == null)
		{
			return null;
		}
		StringBuilder builder = new StringBuilder(value.Length + 8);
		int backslashes = 0;
		foreach (char c in value)
		{
			if (c == '\\')
			{
				backslashes++;
				continue;
			}
			if (c == '"')
			{
				builder.Append('\\', backslashes * 2 + 1);
				builder.Append('"');
			}
			else
			{
				builder.Append('\\', backslashes);
				builder.Append(c);
			}
			backslashes = 0;
		}
		builder.Append('\\', backslashes * 2);
		return builder.ToString();
	}

	private void RunKwaiUpdate()
	{
		_kwaiUpdateEventHandler = IntPtr.Zero;
		_kwaiUpdateWaiting = false;
		try
		{
			_kwaiUpdateEventHandler = WinApi.CreateEvent(IntPtr.Zero, bManualReset: false, bInitialState: false, KwaiUpdateEventName);
			if (_kwaiUpdateEventHandler == IntPtr.Zero)
			{
				return;
			}
			IntPtr mappingHandle = IntPtr.Zero;
			try
			{
				mappingHandle = WinApi.CreateFileMapping(IntPtr.Zero, IntPtr.Zero, 134217732, 0u, 1000000u, KwaiUpdateMemName);
				if (mappingHandle == IntPtr.Zero)
				{
					return;
				}
				bool createdNew = false;
				try
				{
					_kwaiUpdateMutex = new Mutex(initiallyOwned: true, KwaiUpdateMutexName, out createdNew);
					if (_kwaiUpdateMutex == null || !createdNew)
					{
						return;
					}
					_kwaiUpdateMutex.ReleaseMutex();
					string dataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RainClassroomLive\\");
					Process.Start(new ProcessStartInfo(_kwaiUpdatePath, $" -d \"{EscapeQuotes(_newKwaiVersion.DownloadURL)}\" -c \"{EscapeQuotes(_curKwaiVersion)}\" -n \"{EscapeQuotes(_newKwaiVersion.Version)}\" -r \"{EscapeQuotes(_newKwaiVersion.ChangeLog)}\" -a \"{EscapeQuotes(dataDirectory)}\" -m \"{KwaiUpdateMemName}\"")
					{
						UseShellExecute = true
					});
					_kwaiUpdateWaiting = true;
					WinApi.WaitForSingleObject(_kwaiUpdateEventHandler, -1);
					_kwaiUpdateWaiting = false;
					IntPtr view = IntPtr.Zero;
					string json = null;
					try
					{
						view = WinApi.MapViewOfFile(mappingHandle, 4u, 0u, 0u, new IntPtr(1024L));
						if (view != IntPtr.Zero)
						{
							byte[] header = new byte[16];
							bool locked;
							while (true)
							{
								locked = false;
								try
								{
									locked = _kwaiUpdateMutex.WaitOne(1000);
									if (!locked)
									{
										continue;
									}
									try
									{
										Marshal.Copy(view, header, 0, 16);
										ushort length = Convert.ToUInt16((header[4] << 8) + header[5]);
										if (length > 0)
										{
											byte[] payload = new byte[length];
											Marshal.Copy(view + 16, payload, 0, length);
											json = Encoding.UTF8.GetString(payload);
											if (!string.IsNullOrEmpty(json))
											{
												break;
											}
										}
									}
									catch
									{
									}
									continue;
								}
								catch
								{
									continue;
								}
								finally
								{
									if (locked)
									{
										try
										{
											_kwaiUpdateMutex.ReleaseMutex();
										}
										catch
										{
										}
									}
								}
							}
						}
					}
					catch
					{
					}
					finally
					{
						if (view != IntPtr.Zero)
						{
							try
							{
								WinApi.UnmapViewOfFile(view);
								WinApi.CloseHandle(view);
							}
							catch
							{
							}
						}
					}
					if (!string.IsNullOrEmpty(json))
					{
						SharedMemData sharedMemData = new SharedMemData();
						try
						{
							JsonConvert.PopulateObject(json, sharedMemData);
							if (sharedMemData.result == 0)
							{
								_kwaiUpdateResult = "success";
							}
							else if (!string.IsNullOrEmpty(sharedMemData.error_msg))
							{
								_kwaiUpdateResult = sharedMemData.error_msg;
							}
							else
							{
								_kwaiUpdateResult = "failure";
							}
						}
						catch
						{
							_kwaiUpdateResult = "failure";
						}
					}
				}
				catch
				{
				}
				finally
				{
					if (_kwaiUpdateMutex != null)
					{
						if (createdNew)
						{
							try
							{
								_kwaiUpdateMutex.Close();
								_kwaiUpdateMutex.Dispose();
							}
							catch
							{
							}
						}
						_kwaiUpdateMutex = null;
					}
				}
			}
			catch
			{
				_kwaiUpdateResult = "failure";
			}
			finally
			{
				if (mappingHandle != IntPtr.Zero)
				{
					try
					{
						WinApi.CloseHandle(mappingHandle);
					}
					catch
					{
					}
					mappingHandle = IntPtr.Zero;
				}
			}
		}
		catch
		{
		}
		finally
		{
			_kwaiUpdateWaiting = false;
			if (_kwaiUpdateEventHandler != IntPtr.Zero)
			{
				try
				{
					WinApi.CloseHandle(_kwaiUpdateEventHandler);
				}
				catch
				{
				}
				_kwaiUpdateEventHandler = IntPtr.Zero;
			}
		}
	}

	private void ShowCurrentSlide()
	{
		try
		{
			Globals.ThisAddIn.ShowPresentation(SlideShowWnd.SlideShowWnd.View.Slide.SlideIndex);
			Globals.ThisAddIn.RefreshProblemPad(SlideShowWnd.SlideShowWnd);
			Globals.ThisAddIn.log("addin Show Slide with current index", LogLevel.Info, null);
		}
		catch
		{
		}
	}
}
