// Stand-in for the accounting suite's COM objects (Interop.*), which can't be had here: only the
// members that SubscriberUtils uses. The subscriptions live in subscriptions.txt in the connected
// folder, one record a line, the seven fields tab-separated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Interop.tsComUtils;
using Interop.tsDataConnection;

namespace Interop.tsDataConnection
{
	public interface IDataConnection
	{
		string Database { get; }
		bool Connected { get; }
	}
}

namespace Interop.tsGoldDataConnection
{
	public class DataConnectionClass : IDataConnection
	{
		public string Database { get; private set; }
		public bool Connected { get; private set; }

		public void Connect(string database)
		{
			if (!Directory.Exists(database))
				throw new DirectoryNotFoundException("No accounting database in " + database);
			Database = database;
			Connected = true;
		}

		public void Disconnect() => Connected = false;
	}
}

namespace Interop.tsGoldSuiteManager
{
	public class SuiteManagerClass
	{
		public IDataConnection DataConnection { get; set; }
		public string DeveloperID { get; set; }
		public object FactoryManager { get; private set; }

		public void InitializeSecurity()
		{
			if (DataConnection == null || !DataConnection.Connected)
				throw new InvalidOperationException("InitializeSecurity needs a connected data connection.");
			if (string.IsNullOrEmpty(DeveloperID))
				throw new InvalidOperationException("InitializeSecurity needs the developer ID.");
			FactoryManager = new Interop.tsObjectFactory.ObjectFactoryClass(DataConnection);
		}
	}
}

namespace Interop.tsObjectFactory
{
	public interface IObjectFactory
	{
		object CreateObject(string progId);
	}

	/// <summary>
	/// A ProgID "Vendor.Library.Class" names the class Interop.Library.ClassClass, created on the
	/// suite manager's data connection.
	/// </summary>
	public class ObjectFactoryClass : IObjectFactory
	{
		private readonly IDataConnection _connection;

		public ObjectFactoryClass(IDataConnection connection) => _connection = connection;

		public object CreateObject(string progId)
		{
			string[] parts = progId.Split('.');
			Type type = parts.Length == 3 ? typeof(ObjectFactoryClass).Assembly.GetType("Interop." + parts[1] + "." + parts[2] + "Class") : null;
			if (type == null)
				throw new ArgumentException("Unknown ProgID " + progId, nameof(progId));
			return Activator.CreateInstance(type, _connection);
		}
	}
}

namespace Interop.tsComUtils
{
	public class PairClass
	{
		public string Name { get; set; }
		public object Value { get; set; }
	}

	public class PairCollectionClass : List<PairClass>
	{
		/// <summary>Takes the pair's name and value as they are now.</summary>
		public new void Add(PairClass pair) => base.Add(new PairClass { Name = pair.Name, Value = pair.Value });
	}
}

namespace Interop.tsSubscriber
{
	public enum UseWith
	{
		Insert,
		Update,
		Delete
	}

	public interface ISubscription
	{
		string PublishingApplicationID { get; set; }
		string InterfaceID { get; set; }
		string ClassID { get; set; }
		UseWith UseWith { get; set; }
		string SubscribingApplicationID { get; set; }
		string PublishingApplicationCategory { get; set; }
		string SubscribingObjectDescription { get; set; }

		void New();
		void Load(PairCollectionClass pairs);
		void Save();
		void Delete();
	}

	public class SubscriptionClass : ISubscription
	{
		private static readonly string[] Fields = { "PublishingApplicationID", "InterfaceID", "ClassID", "UseWith", "SubscribingApplicationID", "PublishingApplicationCategory", "SubscribingObjectDescription" };

		private readonly IDataConnection _connection;
		private string[] _record = new string[Fields.Length];

		public SubscriptionClass(IDataConnection connection) => _connection = connection;

		private string FileName => Path.Combine(_connection.Database, "subscriptions.txt");
		private List<string> Lines() => File.Exists(FileName) ? File.ReadAllLines(FileName).ToList() : new List<string>();

		private string this[string field]
		{
			get => _record[Array.IndexOf(Fields, field)];
			set => _record[Array.IndexOf(Fields, field)] = value;
		}

		public string PublishingApplicationID { get => this[nameof(PublishingApplicationID)]; set => this[nameof(PublishingApplicationID)] = value; }
		public string InterfaceID { get => this[nameof(InterfaceID)]; set => this[nameof(InterfaceID)] = value; }
		public string ClassID { get => this[nameof(ClassID)]; set => this[nameof(ClassID)] = value; }
		public UseWith UseWith { get => Enum.Parse<UseWith>(this[nameof(UseWith)]); set => this[nameof(UseWith)] = value.ToString(); }
		public string SubscribingApplicationID { get => this[nameof(SubscribingApplicationID)]; set => this[nameof(SubscribingApplicationID)] = value; }
		public string PublishingApplicationCategory { get => this[nameof(PublishingApplicationCategory)]; set => this[nameof(PublishingApplicationCategory)] = value; }
		public string SubscribingObjectDescription { get => this[nameof(SubscribingObjectDescription)]; set => this[nameof(SubscribingObjectDescription)] = value; }

		public void New() => _record = new string[Fields.Length];

		/// <summary>Makes the first record that equals every pair current; throws when none does.</summary>
		public void Load(PairCollectionClass pairs)
		{
			_record = Lines().Select(line => line.Split('\t'))
				.FirstOrDefault(record => pairs.All(pair => record[Array.IndexOf(Fields, pair.Name)] == Convert.ToString(pair.Value)))
				?? throw new InvalidOperationException("No subscription matches the given pairs.");
		}

		public void Save() => File.AppendAllLines(FileName, new[] { string.Join('\t', _record) });

		public void Delete()
		{
			List<string> lines = Lines();
			lines.Remove(string.Join('\t', _record));
			File.WriteAllLines(FileName, lines);
		}
	}
}
