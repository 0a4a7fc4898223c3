// Stand-in for the agent framework host (Sage.AOF) and its data layer (Sage.Data.CRE), which
// can't be had here: only the members that the agents and the host's part call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace Sage.AOF
{
	public abstract class Agent
	{
		protected WorkingSet workingSet;

		protected virtual void OnActivate()
		{
		}

		public void Activate(WorkingSet workingSet)
		{
			this.workingSet = workingSet;
			OnActivate();
		}
	}

	/// <summary>
	/// The agent's input names and their type names, each a comma-separated list.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class AgentInputAttribute : Attribute
	{
		public AgentInputAttribute(string names, string typeNames)
		{
			Names = names;
			TypeNames = typeNames;
		}

		public string Names { get; }
		public string TypeNames { get; }
	}

	public class WorkingSet
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public bool Contains(string key) => _values.ContainsKey(key);
		public object GetValue(string key) => _values[key];
		public void SetValue(string key, object value) => _values[key] = value;
	}

	/// <summary>
	/// Creates an agent by name from the type name that the assembly's resource holds for it.
	/// </summary>
	public class ResourceAgentFactory
	{
		private readonly ResourceManager _resources;
		private readonly Assembly _assembly;

		public ResourceAgentFactory(string resourceName, Assembly assembly)
		{
			_resources = new ResourceManager(resourceName, assembly);
			_assembly = assembly;
		}

		public Agent CreateAgent(string name)
		{
			string typeName = _resources.GetString(name) ?? throw new ArgumentException("No agent named " + name, nameof(name));
			return (Agent)Activator.CreateInstance(_assembly.GetType(typeName, true));
		}
	}
}

namespace Sage.Data.CRE
{
	public class AccountingConnectionInfo
	{
	}

	public class CREPervasiveConnectionInfo : AccountingConnectionInfo
	{
		/// <summary>The folder that holds the accounting database.</summary>
		public string Database { get; set; }
	}

	public static class WorkingSetConnectionKeys
	{
		public const string AccountingConnection = "AccountingConnection";
	}
}
