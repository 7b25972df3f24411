/*
 * Provides the delivery app's single process-wide session, created lazily by the Instance property
 * and bound to the running DeliveryApp. InitializeWebServices registers eleven remote service
 * proxies built from the app's URL and timeout and marks the session connected.
 * InitializeLocalServices instead registers four local-database services and marks it offline.
 * ChangeUrl lets the base class switch endpoints, then copies the stored URL and timeout back onto
 * the app so the next InitializeWebServices call uses them. Logoff resets the app's current
 * document before delegating, and Clone copies the session through a JSON round-trip.
 */
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using Brironix.VelroDex.WebServices;
using Brironix.VelroDex.WebServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Brironix.VelroDex.Delivery.Objects;
using Newtonsoft.Json;

namespace Brironix.VelroDex.Delivery.Application
{
    public class Session : SessionBase, Common.Objects.ICloneable 
    {
        #region Constructor
        /// <summary>
        /// Volatile so a thread reading outside the lock sees a fully constructed session once it
        /// is assigned.
        /// </summary>
        private static volatile SessionBase instance;
        private static object memoryLock = new object();
        /// <summary>
        /// Resolved when the session is constructed, so Instance must first be read after the Forms
        /// application is current.
        /// </summary>
        private DeliveryApp app = Xamarin.Forms.Application.Current.ToVelroDexApplication<DeliveryApp>();

        private Session() { }        
        #endregion

        #region Logic
        public override void InitializeWebServices()
        {
            // The base registration runs first, and the delivery-specific services are added on
            // top of it.
            base.InitializeWebServices();
            List<IServiceBase> serviceBases = new List<IServiceBase>();

            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<ISecurityService>(app.WebServiceUrl, app.Wstimeout));
            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<IOrderConfirmation>(app.WebServiceUrl, app.Wstimeout));
            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<IDocument>(app.WebServiceUrl, app.Wstimeout));
            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<IDocumentService>(app.WebServiceUrl, app.Wstimeout));
            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<IUserService>(app.WebServiceUrl, app.Wstimeout));
            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<IVelroDexSettingsRest>(app.WebServiceUrl, app.Wstimeout));
            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<IMobileSettings>(app.WebServiceUrl, app.Wstimeout));
            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<IJourneyService>(app.WebServiceUrl, app.Wstimeout));
            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<IBranchService>(app.WebServiceUrl, app.Wstimeout));
            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<IAuditService>(app.WebServiceUrl, app.Wstimeout));
            serviceBases.Add(WebServicesFactory.GetWebServicesInstance<IOrderService>(app.WebServiceUrl, app.Wstimeout));

            InitializeServices(serviceBases);
            // Set only after every proxy is registered, so the session reports connected only when
            // the remote services are in place.
            IsConnected = true;
        }

        public override void InitializeLocalServices()
        {
            base.InitializeLocalServices();

            // Only these four interfaces get local implementations; the remaining remote services
            // are not registered in offline mode.
            InitializeServices(LocalDatabaseFactory.GetLocalDatabaseInstances(app.LocalDatabaseName, 
                typeof(IOrderConfirmation),
                typeof (IDocument),
                typeof (IVelroDexSettings),
                typeof (IJourneyService)));
            IsConnected = false;
        }

        public override Task<bool> ChangeUrl(string url, int timeout)
        {
            Task<bool> cxResult = base.ChangeUrl(url, timeout);
            // Takes the URL from the application properties rather than the url parameter, and
            // expects the "wsurl" key to be present.
            app.WebServiceUrl = Xamarin.Forms.Application.Current.Properties["wsurl"].ToString();
            int wsTimeout = 0;
            // If the stored value does not parse, for example "abc", the previous timeout is kept
            // instead of becoming 0.
            app.Wstimeout = int.TryParse(Xamarin.Forms.Application.Current.Properties["wstimeout"].ToString(), out wsTimeout) ? wsTimeout : app.Wstimeout;

            return cxResult;
        }

        public static SessionBase Instance
        {
            get
            {
                // Double-checked creation: a second thread that passes the outer null check but
                // finds the instance already set inside the lock gets the existing session.
                if (instance == null)
                    lock (memoryLock)
                        if (instance == null)
                            instance = new Session();
                return instance;
            }
        }

        public int DEFAULT_DOCUMENT_TYPE { get; private set; }

        public override void Logoff(bool clearLastLogon = false, bool signOutAudit = true)
        {
            // The document is reset only for an online session, and each assignment is separately
            // subject to the app's clear-transaction check.
            if (IsConnected)
            {
                app.ExecuteIfClearTransactionIsAllowed(() => { app.DocumentType = 4; });
                app.ExecuteIfClearTransactionIsAllowed(() => { app.DocumentNumber = 0; });
            }

            base.Logoff(clearLastLogon, true);
        }

        public override Task<bool> AfterLoginValidation()
        {
            // No extra post-login checks apply here, so validation always succeeds.
            return Task.Run(() =>
            {
                return true;
            });
        }
        #endregion

        #region Clonable
        object Common.Objects.ICloneable<object>.Clone()
        {
            // Copies only what Json.NET serializes, so the result is a deep copy of the serialized
            // state, not a shared reference.
            return JsonConvert.DeserializeObject<Session>(JsonConvert.SerializeObject(this));
        }

        public new ISession Clone()
        {
            return ((Common.Objects.ICloneable<object>)this).Clone() as Session;
        }
        #endregion

    }
}
