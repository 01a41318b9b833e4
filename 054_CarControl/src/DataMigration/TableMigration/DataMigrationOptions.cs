/*
 * Holds the table-migration tuning settings and persists them two ways: as JSON through the
 * attributed properties, and through the object-storage writer and reader under one child object.
 * The constructor calls SetDefaults, so a fresh instance already holds limits of 500, all table
 * groups and no step. Load changes the fields only when the child object exists. Save and Load use
 * the same child key and parameter names, so what Save writes, Load reads back.
 */
using System.Runtime.Serialization;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Newtonsoft.Json;

namespace CarControl.DataMigration.TableMigration
{
    [DataContract]
	public sealed class DataMigrationOptions : IDataMigrationOptions, ISerializableConfiguration
	{
		[JsonProperty]
		public int FetchCacheLimit { get; set; }

		[JsonProperty]
		public int EntityCacheLimit { get; set; }

		[JsonProperty]
		public TableGroupsMigration TableGroups { get; set; }

		[JsonProperty]
	    public string MigrationStep { get; set; }

		public DataMigrationOptions()
		{
			SetDefaults();
		}

		public void Save(IObjectStorageWriter writer)
		{
			var storage = writer.BeginChildObject((string)Name);

            storage.WriteParameter(nameof(FetchCacheLimit), "Value", FetchCacheLimit);
            storage.WriteParameter(nameof(EntityCacheLimit), "Value", EntityCacheLimit);
            storage.WriteParameter(nameof(TableGroups), "Value", TableGroups);
            
            // A blank step is not written at all, so a later Load falls back to null for it.
            if (!string.IsNullOrWhiteSpace(MigrationStep))
            {
                storage.WriteParameter(nameof(MigrationStep), "Value", MigrationStep);
            }

			writer.EndChildObject(storage);
		}

		public void Load(IObjectStorageReader reader)
		{
			// When no child object is stored, every current value, usually the defaults, stays
			// untouched.
			var storage = reader.TryGetChildStorage((string)Name);
			if (storage != null)
			{
				FetchCacheLimit = storage.TryReadParameter(nameof(FetchCacheLimit), "Value",
					500);
				EntityCacheLimit = storage.TryReadParameter(nameof(EntityCacheLimit), "Value",
					500);
				// Falls back to the current TableGroups, which SetDefaults set to All.
				TableGroups = storage.TryReadParameter(nameof(TableGroups), "Value", TableGroups);
                MigrationStep = storage.TryReadParameter(nameof(MigrationStep), "Value", (string)null);
                // A stored literal "Null" string is read back as no step.
                if (MigrationStep == "Null")
                {
                    MigrationStep = null;
                }
            }
		}

		public void SetDefaults()
		{
			FetchCacheLimit = 500;
			EntityCacheLimit = 500;
			MigrationStep = null;

		    TableGroups = TableGroupsMigration.All;
		}

	    public ConfigurationName Name => new ConfigurationName("DataMigrationConfiguration");
	}
}
