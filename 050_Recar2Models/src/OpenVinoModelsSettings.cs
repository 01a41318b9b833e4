/*
 * Holds the adjustable settings of the known OpenVINO models, split into LPRNet models and all
 * others, and writes or reads them through object storage. Save emits one child per model with its
 * Id, enabled flag, weight, device and optional device parameters. Load finds each stored entry's
 * model by Id and overwrites those values on the OpenVinoModelInfo objects passed in. Apply does
 * no work of its own and only raises ApplyRequired. The two lists are fixed at construction, so
 * Load can update only models that were given then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Storage;

namespace Recar2.Models
{
    public sealed class OpenVinoModelsSettings
    {
        public event EventHandler ApplyRequired;

        public OpenVinoModelsSettings(IReadOnlyCollection<OpenVinoModelInfo> openVinoModelInfos)
        {
            Verify.Argument.IsNotNull(openVinoModelInfos, nameof(openVinoModelInfos));
            // The split uses a case-sensitive substring test: an Id such as "LPRNet_a" goes to
            // LPRNetModels, while "lprnet_a" lands in OpenVinoModels. Each info object ends up in
            // exactly one list.
            LPRNetModels = openVinoModelInfos.Where(x => x.Id.Contains("LPR")).ToList();
            OpenVinoModels = openVinoModelInfos.Where(x => !x.Id.Contains("LPR")).ToList();
        }

        private void OnApplyRequired()
        {
            // Handlers run synchronously on the caller's thread, and with no subscribers nothing
            // happens.
            ApplyRequired?.Invoke(this, EventArgs.Empty);
        }

        public IReadOnlyList<OpenVinoModelInfo> LPRNetModels { get; }
        public IReadOnlyList<OpenVinoModelInfo> OpenVinoModels { get; }

        public void Apply()
        {
            OnApplyRequired();
        }

        /// <summary>
        /// Writes the non-LPR group first and the LPR group second. Each group is a child named
        /// after its property, and Load finds it through the same nameof.
        /// </summary>
        public void Save(IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));

            var detectorsStorage = writer.BeginChildObject(nameof(OpenVinoModels));
            foreach (var detector in OpenVinoModels)
            {
                var childStorage = detectorsStorage.BeginChildObject("OpenVinoModel");
                childStorage.WriteAttribute("Id", detector.Id);
                childStorage.WriteParameter("IsEnabled", detector.IsEnabled);
                childStorage.WriteParameter("Weight", detector.Weight);
                childStorage.WriteParameter("Device", detector.Device);

                // A null or empty dictionary skips the DeviceParameters child, and Load then
                // leaves that model's DeviceParameters as they were.
                if (detector.DeviceParameters?.Count > 0)
                {
                    // This child is opened on childStorage, so it is nested under the model entry
                    // it describes.
                    var deviceParametersStorage = childStorage.BeginChildObject("DeviceParameters");
                    foreach (var deviceParameter in detector.DeviceParameters)
                        deviceParametersStorage.WriteAttribute(deviceParameter.Key, deviceParameter.Value);
                    childStorage.EndChildObject(deviceParametersStorage);
                }

                writer.EndChildObject(childStorage);
            }

            writer.EndChildObject(detectorsStorage);

            // This group mirrors the block above, with LPRNetModel as the entry name.
            var lprNetsStorage = writer.BeginChildObject(nameof(LPRNetModels));
            foreach (var detector in LPRNetModels)
            {
                var childStorage = lprNetsStorage.BeginChildObject("LPRNetModel");
                childStorage.WriteAttribute("Id", detector.Id);
                childStorage.WriteParameter("IsEnabled", detector.IsEnabled);
                childStorage.WriteParameter("Weight", detector.Weight);
                childStorage.WriteParameter("Device", detector.Device);

                if (detector.DeviceParameters?.Count > 0)
                {
                    var deviceParametersStorage = childStorage.BeginChildObject("DeviceParameters");
                    foreach (var deviceParameter in detector.DeviceParameters)
                        deviceParametersStorage.WriteAttribute(deviceParameter.Key, deviceParameter.Value);
                    childStorage.EndChildObject(deviceParametersStorage);
                }

                writer.EndChildObject(childStorage);
            }

            writer.EndChildObject(lprNetsStorage);
        }

        /// <summary>
        /// If a group is missing from storage, every model in it is left untouched. If the group is
        /// present, its models are first reset to a default and then stored entries override them.
        /// </summary>
        public void Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));

            var openVinoModelSettings = reader.TryGetChildStorage(nameof(OpenVinoModels));
            if (openVinoModelSettings != null)
            {
                // Non-LPR models default to enabled, so a model that is absent from the stored
                // list stays on.
                foreach (var model in OpenVinoModels)
                {
                    model.IsEnabled = true;
                }

                foreach (var childReader in openVinoModelSettings.GetChildStorages())
                {
                    string modelId = childReader.ReadAttribute<string>("Id");

                    // Entries whose Id matches no known model are ignored. If an Id repeats, the
                    // later entry wins, because both entries update the same object.
                    var modelInfo = OpenVinoModels.FirstOrDefault(m => m.Id == modelId);
                    if (modelInfo != null)
                    {
                        modelInfo.IsEnabled = childReader.ReadParameter<bool>("IsEnabled");
                        modelInfo.Weight = childReader.ReadParameter<float>("Weight");
                        modelInfo.Device = childReader.ReadParameter<string>("Device");

                        if (childReader.ChildStorageExists("DeviceParameters"))
                        {
                            var deviceParameters = new Dictionary<string, string>();
                            var deviceParametersReader = childReader.GetChildStorage("DeviceParameters");
                            // Each attribute name becomes a parameter key. The new dictionary
                            // replaces the old one whole, so parameters that are not in storage
                            // disappear.
                            foreach (var deviceParameterName in deviceParametersReader.GetAttributes())
                            {
                                var deviceParameteValue = deviceParametersReader.TryReadAttribute(deviceParameterName, (string)null);
                                deviceParameters.Add(deviceParameterName, deviceParameteValue);
                            }
                            modelInfo.DeviceParameters = deviceParameters;
                        }
                    }
                }
            }

            var lprNetModelSettings = reader.TryGetChildStorage(nameof(LPRNetModels));
            if (lprNetModelSettings != null)
            {
                foreach (var model in LPRNetModels)
                {
                    // LPRNet models default to disabled instead: with two known LPR models and
                    // only one stored entry, the other one ends up off.
                    model.IsEnabled = false;
                }

                foreach (var childReader in lprNetModelSettings.GetChildStorages())
                {
                    string modelId = childReader.ReadAttribute<string>("Id");

                    var modelInfo = LPRNetModels.FirstOrDefault(m => m.Id == modelId);
                    if (modelInfo != null)
                    {
                        modelInfo.IsEnabled = childReader.ReadParameter<bool>("IsEnabled");
                        modelInfo.Weight = childReader.ReadParameter<float>("Weight");
                        modelInfo.Device = childReader.ReadParameter<string>("Device");

                        if (childReader.ChildStorageExists("DeviceParameters"))
                        {
                            var deviceParameters = new Dictionary<string, string>();
                            var deviceParametersReader = childReader.GetChildStorage("DeviceParameters");
                            foreach (var deviceParameterName in deviceParametersReader.GetAttributes())
                            {
                                var deviceParameteValue = deviceParametersReader.TryReadAttribute(deviceParameterName, (string)null);
                                deviceParameters.Add(deviceParameterName, deviceParameteValue);
                            }
                            modelInfo.DeviceParameters = deviceParameters;
                        }
                    }
                }
            }
        }
    }
}
