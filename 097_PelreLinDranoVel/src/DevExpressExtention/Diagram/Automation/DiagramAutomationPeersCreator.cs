/*
 * Keeps one process-wide registry that maps owner types to factories producing UI Automation
 * peers, on top of the ObjectCreator base. Peer classes are added through RegisterObject, and
 * RegisterDefaultAutomationPeers calls each diagram peer type's Register in turn. Create(object)
 * looks up the owner's runtime type and passes the owner itself as the factory argument.
 */
using System;
using System.Windows.Automation.Peers;

namespace PelreLin.DranoVel.DevExpressExtention.Diagram.Automation {
    public class DiagramAutomationPeersCreator : ObjectCreator<AutomationPeer> {
        static DiagramAutomationPeersCreator defaultCreator;
        static object olock = new object();
        public static DiagramAutomationPeersCreator Default {
            get {
                // The lock makes the lazy creation happen once even when several threads read
                // Default at the same time.
                lock(olock) {
                    if(defaultCreator == null) {
                        defaultCreator = new DiagramAutomationPeersCreator();
                    }
                }
                return defaultCreator;
            }
        }

        protected override void RegisterObjects() {
        }
        /// <summary>
        /// Always true and not virtual, so the check in Create never returns null from here.
        /// </summary>
        public bool AllowPeerCreation { get { return true; } }
        public override AutomationPeer Create(Type baseType, object arg) {
            if(!AllowPeerCreation)
                return null;
            return base.Create(baseType, arg);
        }
        public virtual AutomationPeer Create(object owner) {
            // A null owner yields null instead of failing on GetType.
            if(owner == null)
                return null;
            return Create(owner.GetType(), owner);
        }
        /// <summary>
        /// Wraps the peer type and factory delegate in a DiagramClassInfo and passes it to the base
        /// RegisterObject keyed by ownerType.
        /// </summary>
        public void RegisterObject(Type ownerType, Type peerType, CreateObjectMethod<AutomationPeer> linkControlCreateMethod) {
            RegisterObject(ownerType, new DiagramClassInfo<AutomationPeer>() {
                ItemType = peerType,
                CreateMethod = linkControlCreateMethod,
            });
        }
        /// <summary>
        /// Walks from the given type up its base types, so a peer registered for a base class also
        /// counts for its subclasses.
        /// </summary>
        public bool HasPeer(Type type, bool checkBaseTypes = true) {
            while(type != null) {
                if(Storage.ContainsKey(type))
                    return true;
                type = type.BaseType;
            }
            return false;
        }
        public void RegisterDefaultAutomationPeers() {
            DiagramConnectorAutomationPeer.Register();
            DiagramContainerAutomationPeer.Register();
            DiagramShapeAutomationPeer.Register();
            DiagramControlAutomationPeer.Register();
            DiagramContentItemAutomationPeer.Register();
            DiagramImageAutomationPeer.Register();
            ScaleCanvasAutomationPeer.Register();
        }
    }
}
