// Stand-in for SimpleNetworkedMonoBehavior, BRPC and NetworkReceivers of Forge Networking (outside add-on, not rebuilt): see README.md.
using System;
using System.Reflection;
using UnityEngine;

namespace BeardedManStudios.Network
{
    /// <summary>Who runs a remote procedure call.</summary>
    public enum NetworkReceivers
    {
        /// <summary>Every peer, the sender included.</summary>
        All,
        /// <summary>Every peer but the sender.</summary>
        Others
    }

    /// <summary>Marks a method that RPC may run.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class BRPC : Attribute
    {
    }

    /// <summary>
    /// A behaviour that calls its [BRPC] methods on the peers of its socket. With no transport
    /// there are no other peers: an RPC runs here only when its receivers include the sender.
    /// </summary>
    public class SimpleNetworkedMonoBehavior : MonoBehaviour
    {
        private NetWorker owningSocket;
        private bool isOwner;
        private ulong networkedId;
        private ulong ownerId;
        private bool isSceneObject;

        public void Setup(NetWorker socket, bool isOwner, ulong networkId, ulong ownerId, bool isSceneObject)
        {
            owningSocket = socket;
            this.isOwner = isOwner;
            networkedId = networkId;
            this.ownerId = ownerId;
            this.isSceneObject = isSceneObject;
        }

        protected void RPC(string methodName, NetworkReceivers receivers, params object[] args)
        {
            if (receivers == NetworkReceivers.All)
            {
                FindRpcMethod(methodName, args.Length).Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        private MethodInfo FindRpcMethod(string methodName, int argumentCount)
        {
            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name == methodName && method.GetParameters().Length == argumentCount && Attribute.IsDefined(method, typeof(BRPC), true))
                {
                    return method;
                }
            }
            throw new MissingMethodException(GetType().Name, methodName);
        }
    }
}
