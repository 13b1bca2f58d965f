using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LORVAVEX.PROCNASA.BusinessLayer
{
    /// <summary>
    /// Carga un módulo (DLL) en su propio dominio de aplicación, verifica que cumpla con lo que el
    /// servicio necesita, ejecuta su opción y lo descarga. La entrada del módulo es la clase pública
    /// CLS_Execute (espacio de nombres global) con <c>object ExecuteOption(string id, string args, string path)</c>.
    /// </summary>
    public class CLS_AssemblyManager
    {
        #region Atributos
        private const string EntryTypeName = "CLS_Execute";
        private const string EntryMethodName = "ExecuteOption";
        private AppDomain _Domain;
        private CLS_AssemblyLoader _Loader;
        #endregion

        #region Funciones
        /// <summary>
        /// Carga el ensamblado en un dominio nuevo con el nombre indicado, descargando el anterior.
        /// </summary>
        public void LoadAssembly(string DomainName, string AssemblyPath)
        {
            FileInfo file = new FileInfo(AssemblyPath ?? string.Empty);
            if (!file.Exists)
            {
                throw new Exception(string.Format("LoadAssembly: no se encontró el ensamblado {0}", AssemblyPath));
            }

            UnloadAssembly();
            // Las dependencias del módulo se buscan en su propia carpeta.
            AppDomainSetup setup = new AppDomainSetup() { ApplicationBase = file.DirectoryName };
            _Domain = AppDomain.CreateDomain(DomainName, null, setup);
            try
            {
                _Loader = (CLS_AssemblyLoader)_Domain.CreateInstanceFromAndUnwrap(typeof(CLS_AssemblyLoader).Assembly.Location, typeof(CLS_AssemblyLoader).FullName);
                _Loader.Load(file.FullName);
            }
            catch (Exception ex)
            {
                UnloadAssembly();
                throw new Exception(string.Format("LoadAssembly: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Verifica que el módulo tenga su entrada y que todas sus referencias se puedan cargar;
        /// lanza una excepción con lo que falte.
        /// </summary>
        public void VerifyRequirements()
        {
            List<string> missing = GetLoader().GetMissingRequirements(EntryTypeName, EntryMethodName);
            if (missing.Count > 0)
            {
                throw new Exception(string.Format("El ensamblado no cumple con los requisitos: {0}", string.Join("; ", missing)));
            }
        }

        /// <summary>
        /// Ejecuta la opción del módulo. La carpeta del programa se pasa como ruta de trabajo, que es
        /// donde están sus archivos de configuración. El tipo de la respuesta vive en el módulo, que este
        /// dominio no carga: sus propiedades públicas vuelven por nombre y llenan las del mismo nombre de una
        /// CLS_ServerZeroClient.Response (OK, Description, Data; Id, si el módulo no lo da, es el recibido),
        /// o null si el módulo no respondió nada.
        /// </summary>
        public object ExecuteOption(string Id, string Parameters)
        {
            Dictionary<string, object> values = GetLoader().ExecuteOption(EntryTypeName, EntryMethodName, Id, Parameters, AppDomain.CurrentDomain.BaseDirectory);
            if (values == null)
            {
                return null;
            }

            CLS_ServerZeroClient.Response response = new CLS_ServerZeroClient.Response(Id);
            foreach (PropertyInfo property in typeof(CLS_ServerZeroClient.Response).GetProperties())
            {
                if (values.TryGetValue(property.Name, out object value) && value != null && property.PropertyType.IsInstanceOfType(value))
                {
                    property.SetValue(response, value);
                }
            }
            return response;
        }

        /// <summary>
        /// Descarga el dominio del módulo; no hace nada si no hay uno cargado.
        /// </summary>
        public void UnloadAssembly()
        {
            if (_Domain != null)
            {
                AppDomain domain = _Domain;
                _Domain = null;
                _Loader = null;
                AppDomain.Unload(domain);
            }
        }

        private CLS_AssemblyLoader GetLoader()
        {
            if (_Loader == null)
            {
                throw new Exception("No hay un ensamblado cargado.");
            }
            return _Loader;
        }
        #endregion

        /// <summary>
        /// Vive dentro del dominio del módulo; sólo cruzan textos y el resultado de la opción.
        /// </summary>
        internal sealed class CLS_AssemblyLoader : MarshalByRefObject
        {
            private Assembly _Assembly;

            public void Load(string AssemblyPath)
            {
                _Assembly = Assembly.LoadFrom(AssemblyPath);
            }

            public List<string> GetMissingRequirements(string TypeName, string MethodName)
            {
                List<string> missing = new List<string>();
                Type type = _Assembly.GetType(TypeName);
                if (type == null || !type.IsPublic || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    missing.Add(string.Format("no tiene la clase pública {0}", TypeName));
                }
                else if (GetEntryMethod(type, MethodName) == null)
                {
                    missing.Add(string.Format("no tiene el método {0}.{1}(string, string, string)", TypeName, MethodName));
                }

                foreach (AssemblyName reference in _Assembly.GetReferencedAssemblies())
                {
                    try
                    {
                        Assembly.Load(reference);
                    }
                    catch (Exception)
                    {
                        missing.Add(string.Format("falta la referencia {0}", reference.FullName));
                    }
                }
                return missing;
            }

            public Dictionary<string, object> ExecuteOption(string TypeName, string MethodName, string Id, string Parameters, string Path)
            {
                Type type = _Assembly.GetType(TypeName, true);
                MethodInfo method = GetEntryMethod(type, MethodName);
                if (method == null)
                {
                    throw new Exception(string.Format("No se encontró el método {0}.{1}", TypeName, MethodName));
                }
                try
                {
                    object response = method.Invoke(Activator.CreateInstance(type), new object[] { Id, Parameters, Path });
                    return response == null ? null : response.GetType().GetProperties().Where(x => x.CanRead && x.GetIndexParameters().Length == 0)
                        .ToDictionary(x => x.Name, x => x.GetValue(response));
                }
                catch (TargetInvocationException ex)
                {
                    throw new Exception(ex.InnerException.Message);
                }
            }

            private static MethodInfo GetEntryMethod(Type type, string MethodName)
            {
                return type.GetMethod(MethodName, new Type[] { typeof(string), typeof(string), typeof(string) });
            }

            /// <summary>
            /// Vive mientras viva su dominio.
            /// </summary>
            public override object InitializeLifetimeService()
            {
                return null;
            }
        }
    }
}
