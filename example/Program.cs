// The start: does the agent framework host's part for one agent.
// dotnet run --project example -- <AgentName> <database folder> <the seven inputs, in the agent's AgentInput order>
using System.Reflection;

using Sage.AOF;
using Sage.Business.CRE.SubscriberService;
using Sage.Data.CRE;

Agent agent = new SubscriberServiceAgentFactory().CreateAgent(args[0]);
WorkingSet workingSet = new WorkingSet();
workingSet.SetValue(WorkingSetConnectionKeys.AccountingConnection, new CREPervasiveConnectionInfo { Database = args[1] });
string[] names = agent.GetType().GetCustomAttribute<AgentInputAttribute>().Names.Split(',');
for (int i = 0; i < names.Length; i++)
{
	workingSet.SetValue(names[i], args[i + 2]);
}
agent.Activate(workingSet);
