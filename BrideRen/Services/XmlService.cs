/*
 * Seeds the local store with bundled XML reference data. Each public Load method asks DBService
 * whether its data set already exists and, if not, deserializes one embedded resource into a model
 * type and passes it to the matching Save call. Every method runs on its own with the same guard,
 * load, null check and save steps, so callers may invoke them in any order. Exceptions from any
 * step are passed to Log.HandleError and never reach the caller.
 */
using AppDomain.Helpers;
using AppDomain.Models;
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace BrideRen.Services
{
    public class XmlService
    {
        /// <summary>
        /// Assembly searched for the embedded XML files; it is taken from this class's own type, so
        /// the resources must be compiled into the same assembly as XmlService.
        /// </summary>
        private readonly Assembly _assembly;
        /// <summary>
        /// Answers the Has checks and receives the deserialized models through the Save calls.
        /// </summary>
        private readonly DBService _dbService;

        public XmlService(DBService dbService)
        {
            _assembly = typeof(XmlService).GetTypeInfo().Assembly;
            _dbService = dbService;
        }

        /// <summary>
        /// Resource names follow the pattern "BrideRen.Data.&lt;File&gt;.xml", so renaming or moving
        /// a bundled file breaks the lookup. A missing resource gives a null stream, which makes
        /// the StreamReader constructor throw. Malformed XML makes Deserialize throw. Both reach
        /// the callers' catch blocks.
        /// </summary>
        private T LoadXmlContent<T>(string file)
        {
            // Disposing the reader at the end of the using block also closes the resource stream
            // it wraps.
            using (StreamReader reader = new StreamReader(_assembly.GetManifestResourceStream(file)))
            {
                // A new serializer is built on each call for the requested model type, so the XML
                // root element must match what that type expects.
                var ser = new XmlSerializer(typeof(T));
                return (T)ser.Deserialize(reader);
            }
        }

        public void LoadClient()
        {
            try
            {
                // This guard keeps the method idempotent: once a client is stored, the bundled
                // file is neither read again nor allowed to overwrite the stored data.
                if (_dbService.HasClient())
                    return; 

                var xmlResult = LoadXmlContent<AppClient>("BrideRen.Data.AppClient.xml");
                // A null result leaves the store untouched rather than saving an empty record.
                if (xmlResult == null)
                    return;

                _dbService.SaveClient(xmlResult);
            }
            catch (Exception e)
            {
                // Failures in the guard, the resource lookup, parsing or the save all end here, so
                // the caller cannot tell a failed load from one skipped by the guard.
                Log.HandleError(e);
            }
        }


        public void LoadPages()
        {
            try
            {
                if (_dbService.HasPages())
                    return;

                // The resource is named AppPage in the singular while the model is AppPages, and
                // the string must match the embedded file name exactly.
                var xmlResult = LoadXmlContent<AppPages>("BrideRen.Data.AppPage.xml");
                if (xmlResult == null)
                    return;

                _dbService.SavePage(xmlResult);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public void LoadIntro()
        {
            try
            {
                if (_dbService.HasIntro())
                    return;

                var xmlResult = LoadXmlContent<AppIntros>("BrideRen.Data.AppIntro.xml");
                if (xmlResult == null)
                    return;
                _dbService.SaveIntro(xmlResult);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public void LoadMenu()
        {
            try
            {
                if (_dbService.HasMenu())
                    return;

                // Menu data here is kept separate from the home menu loaded by LoadHomeMenu, with
                // its own resource, guard and save call.
                var xmlResult = LoadXmlContent<AppMenu>("BrideRen.Data.AppMenu.xml");
                if (xmlResult == null)
                    return;
                _dbService.SaveMenu(xmlResult);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public void LoadHomeMenu()
        {
            try
            {
                if (_dbService.HasHomeMenu())
                    return;

                var xmlResult = LoadXmlContent<AppHomeMenu>("BrideRen.Data.AppHomeMenu.xml");
                
                if (xmlResult == null)
                    return;

                _dbService.SaveHomeMenu(xmlResult);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public void LoadPointsFilterItems()
        {
            try
            {
                if (_dbService.HasPointsFilter())
                    return;

                // The resource name uses the short form AppPtsFilter, while the guard and save
                // call use the full PointsFilter names.
                var xmlResult = LoadXmlContent<AppPtsFilter>("BrideRen.Data.AppPtsFilter.xml");
                if (xmlResult == null)
                    return;

                _dbService.SavePointsFilter(xmlResult);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public void LoadCountries()
        {
            try
            {
                if (_dbService.HasCountries())
                    return;

                var xmlResult = LoadXmlContent<AppCountries>("BrideRen.Data.AppCountries.xml");
                if (xmlResult == null)
                    return;

                _dbService.SaveCountries(xmlResult);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public void LoadCounties()
        {
            try
            {
                if (_dbService.HasCounties())
                    return;

                // Counties have their own resource and guard, distinct from the countries loaded
                // by LoadCountries.
                var xmlResult = LoadXmlContent<AppCounties>("BrideRen.Data.AppCounties.xml");
                if (xmlResult == null)
                    return;

                _dbService.SaveCounties(xmlResult);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public void LoadTitles()
        {
            try
            {
                if (_dbService.HasTitles())
                    return;

                var xmlResult = LoadXmlContent<AppTitles>("BrideRen.Data.AppTitles.xml");
                if (xmlResult == null)
                    return;

                _dbService.SaveTitles(xmlResult);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }


        public void LoadRegistrationItems()
        {
            try
            {
                if (_dbService.HasRegistrationItems())
                    return;

                // Registration and profile items each load from their own file, so stored data in
                // one set does not stop the other from seeding.
                var xmlResult = LoadXmlContent<AppRegistration>("BrideRen.Data.AppRegistration.xml");
                if (xmlResult == null)
                    return;

                _dbService.SaveRegistrationItems(xmlResult);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }

        public void LoadProfileItems()
        {
            try
            {
                if (_dbService.HasProfileItems())
                    return;

                // The pattern is the same as above: an existing profile set or a null result means
                // no save.
                var xmlResult = LoadXmlContent<AppProfile>("BrideRen.Data.AppProfile.xml");
                if (xmlResult == null)
                    return;

                _dbService.SaveProfileItems(xmlResult);
            }
            catch (Exception e)
            {
                Log.HandleError(e);
            }
        }
    }
}
