/*
 * Runs the subscribe and unsubscribe agents end to end as the host would, then checks the lines
 * left in subscriptions.txt. Run builds a working set from the agent's declared input names and
 * activates the agent. Records reads the store back. xUnit creates a new instance for each test,
 * so each test gets its own fresh temporary folder.
 */
using System;
using System.IO;
using System.Reflection;

using Sage.AOF;
using Sage.Business.CRE.SubscriberService;
using Sage.Data.CRE;
using Xunit;

public class AgentTests
{
	private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

	/// <summary>
	/// When the file has not been written yet, this reads as no records.
	/// </summary>
	private string[] Records => File.Exists(StoreFile) ? File.ReadAllLines(StoreFile) : new string[0];

	private string StoreFile => Path.Combine(_folder, "subscriptions.txt");

	// Does the host's part: the agent by name, the accounting connection when asked, the seven inputs.
	private void Run(string agentName, bool connected, params string[] values)
	{
		Agent agent = new SubscriberServiceAgentFactory().CreateAgent(agentName);
		WorkingSet workingSet = new WorkingSet();
		if (connected)
			workingSet.SetValue(WorkingSetConnectionKeys.AccountingConnection, new CREPervasiveConnectionInfo { Database = _folder });
		// Values go to inputs by position in the attribute's comma-separated Names, so callers
		// pass at least one value per name, in that order.
		string[] names = agent.GetType().GetCustomAttribute<AgentInputAttribute>().Names.Split(',');
		for (int i = 0; i < names.Length; i++)
			workingSet.SetValue(names[i], values[i]);
		agent.Activate(workingSet);
	}

	private static readonly string[] A = { "PubA", "IntfA", "ClsA", "Insert", "SubA", "CatA", "First" };
	private static readonly string[] B = { "PubB", "IntfB", "ClsB", "Update", "SubB", "CatB", "Second" };

	[Fact]
	public void Subscribe_StoresEachKeyOnce()
	{
		Run("SubscribeAgent", true, A);
		Run("SubscribeAgent", true, B);
		// This has the same publisher, interface, class and category as A, and the test expects it
		// not to be stored again.
		Run("SubscribeAgent", true, "PubA", "IntfA", "ClsA", "Delete", "SubX", "CatA", "Again");

		Assert.Equal(new[] { string.Join('\t', A), string.Join('\t', B) }, Records);
	}

	[Fact]
	public void Unsubscribe_RemovesOnlyTheMatchingKey()
	{
		Run("SubscribeAgent", true, A);
		Run("SubscribeAgent", true, B);

		// CatX differs from A's category, so the test expects no record to be removed.
		Run("UnsubscribeAgent", true, "PubA", "IntfA", "ClsA", "Update", "SubX", "CatX", "Other");
		Assert.Equal(2, Records.Length);

		Run("UnsubscribeAgent", true, "PubA", "IntfA", "ClsA", "Update", "SubX", "CatA", "Other");
		Assert.Equal(new[] { string.Join('\t', B) }, Records);
	}

	[Fact]
	public void ErrorPaths_WriteNothing()
	{
		Run("SubscribeAgent", true, A);
		// Without the connection key, these runs are expected to write nothing and not to throw.
		Run("SubscribeAgent", false, B);
		Run("UnsubscribeAgent", false, A);
		Assert.Equal(new[] { string.Join('\t', A) }, Records);

		// "Sometimes" is not a UseWith member, so the test expects an ArgumentException and the
		// store left unchanged.
		Assert.Throws<ArgumentException>(() => Run("SubscribeAgent", true, "PubB", "IntfB", "ClsB", "Sometimes", "SubB", "CatB", "Second"));
		Assert.Equal(new[] { string.Join('\t', A) }, Records);
	}
}
