/*
 * Removes a subscription when the agent runs, taking the same seven inputs as the subscribe agent
 * and the accounting connection from the working set. SubscriberUtils deletes the record only when
 * one matching the identifying inputs can be loaded.
 */
using System;

using ts_Subscriber = Interop.tsSubscriber;

using Sage.AOF;
using Sage.Data.CRE;

namespace Sage.Business.CRE.SubscriberService
{
    [AgentInput(
         "PublishingApplicationID,InterfaceID,ClassID,UseWith,SubscribingApplicationID,PublishingApplicationCategory,SubscribingObjectDescription",
         "System.String" + "," + "System.String" + "," + "System.String" + "," + "System.String" + "," + "System.String" + "," + "System.String" + "," + "System.String"
     )]
    public class UnsubscribeAgent : Agent
    {
        protected override void OnActivate()
        {
            // Without an accounting connection the agent returns without touching any
            // subscription.
            if (workingSet.Contains(WorkingSetConnectionKeys.AccountingConnection))
            {
               AccountingConnectionInfo connectionInfo = (AccountingConnectionInfo)workingSet.GetValue(WorkingSetConnectionKeys.AccountingConnection);

                // The Database value of the connection info serves as the connection string, and
                // connection info of any other type fails this cast.
                SubscriberUtils sUtil = new SubscriberUtils(((CREPervasiveConnectionInfo)connectionInfo).Database);
                try
                {
                    sUtil.Unsubscribe(workingSet);
                }
                finally
                {
                    // Dispose runs even if Unsubscribe throws, so the connection is closed.
                    sUtil.Dispose();
                }
            }
        }
    }
}
