/*
 * Registers a subscription when the agent runs. It reads the accounting connection from the
 * working set and opens that database through SubscriberUtils. It then passes the whole working
 * set on, so the utility can build a subscription record from the seven string inputs.
 */
using Sage.AOF;
using Sage.Data.CRE;

namespace Sage.Business.CRE.SubscriberService
{
    /// <summary>
    /// The seven names pair by position with the seven type names, and each name is a working set
    /// key that SubscriberUtils reads.
    /// </summary>
    [AgentInput(
         "PublishingApplicationID,InterfaceID,ClassID,UseWith,SubscribingApplicationID,PublishingApplicationCategory,SubscribingObjectDescription",
         "System.String" + "," + "System.String" + "," + "System.String" + "," + "System.String" + "," + "System.String" + "," + "System.String" + "," + "System.String"
     )]
    public class SubscribeAgent : Agent
    {
        protected override void OnActivate()
        {
            // Without an accounting connection the agent does nothing and raises no error.
            if (workingSet.Contains(WorkingSetConnectionKeys.AccountingConnection))
            {
                AccountingConnectionInfo connectionInfo = (AccountingConnectionInfo)workingSet.GetValue(WorkingSetConnectionKeys.AccountingConnection);
                // This cast throws if the connection info is of any other AccountingConnectionInfo
                // type.
                SubscriberUtils sUtil = new SubscriberUtils(((CREPervasiveConnectionInfo)connectionInfo).Database);
                try
                {
                    sUtil.Subscribe(workingSet);
                }
                finally
                {
                    // Dispose runs even if Subscribe throws, so the database connection is closed.
                    sUtil.Dispose();
                }
            }
        }
    }
}
