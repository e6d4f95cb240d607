// Stand-in for the VSTO runtime (Microsoft.Office.Tools, add-in life cycle): not the real library.
// A host drives it through IEntryPoint in the VSTO start-up order:
// Initialize, InitializeDataBindings, CreateRibbonObjects, FinishInitialization (Startup), ... OnShutdown (Shutdown).
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    /// <summary>
    /// What the host program calls on a loaded add-in, in this order.
    /// </summary>
    public interface IEntryPoint
    {
        void Initialize();
        void InitializeDataBindings();
        RibbonBase[] CreateRibbonObjects();
        void FinishInitialization();
        void OnShutdown();
    }

    public class AddInBase : IEntryPoint
    {
        private readonly Factory _factory;
        private readonly IServiceProvider _serviceProvider;

        public event EventHandler Startup;

        public event EventHandler Shutdown;

        public AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _factory = factory;
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// The cached-data store the host hands in through the service provider, or null.
        /// </summary>
        protected DataHost DataHost
        {
            get { return _serviceProvider == null ? null : _serviceProvider.GetService(typeof(DataHost)) as DataHost; }
        }

        /// <summary>
        /// The host's object of the given type (e.g. the PowerPoint Application), from the service
        /// provider the host handed to the constructor.
        /// </summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)_serviceProvider.GetService(type);
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void InitializeDataBindings()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        /// <summary>
        /// Creates one instance of every ribbon class of the add-in's assembly; each registers
        /// itself with the factory's RibbonFactory, where RibbonCollectionBase.GetRibbon finds it.
        /// </summary>
        protected virtual RibbonBase[] CreateRibbonObjects()
        {
            List<RibbonBase> ribbons = new List<RibbonBase>();
            RibbonFactory ribbonFactory = _factory.GetRibbonFactory();
            Type[] types;
            try
            {
                types = GetType().Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Types whose base classes the running framework lacks (e.g. WPF windows) are left out.
                types = ex.Types;
            }
            foreach (Type type in types)
            {
                if (type != null && !type.IsAbstract && type.IsSubclassOf(typeof(RibbonBase)))
                {
                    RibbonBase ribbon = ribbonFactory.FindRibbon(type);
                    if (ribbon == null)
                    {
                        ribbon = (RibbonBase)Activator.CreateInstance(type, true);
                    }
                    ribbons.Add(ribbon);
                }
            }
            return ribbons.ToArray();
        }

        protected void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        void IEntryPoint.Initialize()
        {
            Initialize();
        }

        void IEntryPoint.InitializeDataBindings()
        {
            InitializeDataBindings();
        }

        RibbonBase[] IEntryPoint.CreateRibbonObjects()
        {
            return CreateRibbonObjects();
        }

        void IEntryPoint.FinishInitialization()
        {
            FinishInitialization();
        }

        void IEntryPoint.OnShutdown()
        {
            OnShutdown();
        }
    }

    /// <summary>
    /// Values cached with the document, by member name. A host that has some hands a DataHost in
    /// through the service provider; FillCachedData writes them into the add-in's members.
    /// </summary>
    public class DataHost
    {
        private readonly Dictionary<string, object> _values;
        private readonly HashSet<string> _cachedMembers = new HashSet<string>();

        public DataHost(IDictionary<string, object> cachedValues)
        {
            _values = new Dictionary<string, object>(cachedValues);
        }

        public bool IsCacheInitialized
        {
            get { return _values.Count > 0; }
        }

        public void FillCachedData(object owner)
        {
            foreach (KeyValuePair<string, object> kvp in _values)
            {
                FieldInfo field = owner.GetType().GetField(kvp.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    field.SetValue(owner, kvp.Value);
                    continue;
                }
                PropertyInfo property = owner.GetType().GetProperty(kvp.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(owner, kvp.Value, null);
                }
            }
        }

        public void StartCaching(object owner, string memberName)
        {
            _cachedMembers.Add(memberName);
        }

        public void StopCaching(object owner, string memberName)
        {
            _cachedMembers.Remove(memberName);
        }

        public bool IsCached(object owner, string memberName)
        {
            return _cachedMembers.Contains(memberName);
        }

        public bool NeedsFill(object owner, string memberName)
        {
            return _values.ContainsKey(memberName);
        }
    }
}
