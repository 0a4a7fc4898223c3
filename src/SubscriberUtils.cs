/*
 * Wraps a COM subscription object over one data connection, which the constructor opens and
 * Dispose closes. The Subscription property builds that object on first use through a suite
 * manager and its object factory. Subscribe and Unsubscribe both first try to load an existing
 * record by publishing application, interface, class and category. Subscribe saves a new record
 * only when that load fails, and Unsubscribe deletes only when it succeeds.
 */
using System;

using Interop.tsGoldDataConnection;
using Interop.tsGoldSuiteManager;

using ts_ComUtils = Interop.tsComUtils;
using ts_Subscriber = Interop.tsSubscriber;
using ts_DataConnection = Interop.tsDataConnection;
using ts_ObjectFactory = Interop.tsObjectFactory;


using Sage.AOF;

namespace Sage.Business.CRE.SubscriberService
{
	class SubscriberUtils : IDisposable
	{
		#region Working Set Keys

		/// <summary>
		/// These are working set keys, and Load also uses them as field names in the pair
		/// collection it sends.
		/// </summary>
		private const string PublishingApplicationID = "PublishingApplicationID";
		private const string InterfaceID = "InterfaceID";
		private const string ClassID = "ClassID";
		private const string UseWith = "UseWith";
		private const string PublishingApplicationCategory = "PublishingApplicationCategory";
		private const string SubscribingObjectDescription = "SubscribingObjectDescription";
		private const string SubscribingApplicationID = "SubscribingApplicationID";

		#endregion

		/******************
		* VARIABLE LIST
		*
		************************/
		#region Member Variables
		private ts_Subscriber.ISubscription _subscription = null;
		private readonly string TIMBERLINE_DEV_ID = "00000000-0000-0000-0000-000000000000";
		#endregion

		#region Object Creation (Lazy)
		/// <summary>
		/// The suite manager gets the open connection and the developer ID before security is
		/// initialized, and the factory comes from it. If there is no factory, the field stays
		/// null, every later access retries, and the callers skip their work.
		/// </summary>
		private ts_Subscriber.ISubscription Subscription
		{
			get
			{
				if (_subscription == null)
				{
					SuiteManagerClass suiteMgr = new SuiteManagerClass();
					suiteMgr.DataConnection = (ts_DataConnection.IDataConnection)_conn;
					suiteMgr.DeveloperID = TIMBERLINE_DEV_ID;
					suiteMgr.InitializeSecurity();

					ts_ObjectFactory.IObjectFactory factory = suiteMgr.FactoryManager as ts_ObjectFactory.IObjectFactory;

					if (factory != null)
					{
						_subscription = (ts_Subscriber.ISubscription)factory.CreateObject("Timberline.tsSubscriber.Subscription");
					}
				}

				return _subscription;
			}
		}

		#endregion

		/// <summary>
		/// Created with the instance, so the constructor can connect it before Subscription hands
		/// it to the suite manager.
		/// </summary>
		DataConnectionClass _conn = new DataConnectionClass();

		public SubscriberUtils(string dataConnection)
		{
			_conn.Connect(dataConnection);
		}

		/// <summary>
		/// Any exception from Load, including a failed lookup, counts as no entry. On success the
		/// subscription object now holds the record that was found.
		/// </summary>
		private bool SubscriberEntryExists(WorkingSet workingSet)
		{
			bool bSubscriberEntry = false;

			try
			{
				this.Load(workingSet);
				bSubscriberEntry = true;
			}
			catch { }

			return bSubscriberEntry;
		}

		private void Load(WorkingSet workingSet)
		{
			if (this.Subscription != null)
			{
				// Only four of the seven inputs identify a record; UseWith, the subscribing
				// application and the description are not part of the lookup.
				ts_ComUtils.PairCollectionClass pairColl = new ts_ComUtils.PairCollectionClass();
				ts_ComUtils.PairClass pcItem = new ts_ComUtils.PairClass();

				pcItem.Name = PublishingApplicationID;
				pcItem.Value = workingSet.GetValue(PublishingApplicationID);
				pairColl.Add(pcItem);
				pcItem.Name = InterfaceID;
				pcItem.Value = workingSet.GetValue(InterfaceID);
				pairColl.Add(pcItem);
				pcItem.Name = ClassID;
				pcItem.Value = workingSet.GetValue(ClassID);
				pairColl.Add(pcItem);
				pcItem.Name = PublishingApplicationCategory;
				pcItem.Value = workingSet.GetValue(PublishingApplicationCategory);
				pairColl.Add(pcItem);

				this.Subscription.Load(pairColl);
			}

		}
		public void Subscribe(WorkingSet workingSet)
		{
			if (this.Subscription != null)
			{
				if (!SubscriberEntryExists(workingSet))
				{
					// New starts an empty record, and each field is copied from the working set as
					// a string before Save.
					this.Subscription.New();

					this.Subscription.PublishingApplicationID = workingSet.GetValue(PublishingApplicationID).ToString();
					this.Subscription.PublishingApplicationCategory = workingSet.GetValue(PublishingApplicationCategory).ToString();
					this.Subscription.ClassID = workingSet.GetValue(ClassID).ToString();
					this.Subscription.InterfaceID = workingSet.GetValue(InterfaceID).ToString();
					// Enum.Parse accepts the UseWith text only as a member name or number of the
					// enum, and throws ArgumentException for any other text before Save is
					// reached.
					this.Subscription.UseWith = (ts_Subscriber.UseWith)Enum.Parse(typeof(ts_Subscriber.UseWith), workingSet.GetValue(UseWith).ToString());
					this.Subscription.SubscribingApplicationID = workingSet.GetValue(SubscribingApplicationID).ToString();
					this.Subscription.SubscribingObjectDescription = workingSet.GetValue(SubscribingObjectDescription).ToString();

					this.Subscription.Save();
				}
			}
		}

		public void Unsubscribe(WorkingSet workingSet)
		{
			if (this.Subscription != null && SubscriberEntryExists(workingSet))
			{
				// Delete acts on the record that SubscriberEntryExists just loaded into this same
				// object.
				this.Subscription.Delete();
			}
		}

		#region IDisposable Members
		public void Dispose()
		{
			// Only a connected connection is disconnected, so calling Dispose a second time does
			// nothing.
			if (this._conn != null && this._conn.Connected)
			{
				this._conn.Disconnect();
			}
		}
		#endregion
	}
}
