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
    /// A behaviour that calls its [BRPC] methods on the peers of its socket: on each other peer,
    /// the behaviours of the same type (by name) set up on that peer's socket run the method.
    /// Without a connected socket an RPC runs nowhere but, for All, here.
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
            if (owningSocket != null)
            {
                owningSocket.Unregister(this);
            }
            owningSocket = socket;
            this.isOwner = isOwner;
            networkedId = networkId;
            this.ownerId = ownerId;
            this.isSceneObject = isSceneObject;
            if (socket != null)
            {
                socket.Register(this);
            }
        }

        protected void RPC(string methodName, NetworkReceivers receivers, params object[] args)
        {
            MethodInfo method = FindRpcMethod(methodName, args.Length);
            if (owningSocket != null && owningSocket.Connected)
            {
                owningSocket.SendRpc(GetType().Name, methodName, args);
            }
            if (receivers == NetworkReceivers.All)
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        /// <summary>Runs an RPC that came from another peer; a fault is reported, not thrown.</summary>
        internal void RunRpc(string methodName, object[] args)
        {
            try
            {
                MethodInfo method = FindRpcMethod(methodName, args.Length);
                ParameterInfo[] parameters = method.GetParameters();
                for (int i = 0; i < args.Length; i++)
                {
                    if (args[i] != null && args[i].GetType() != parameters[i].ParameterType)
                    {
                        args[i] = Convert.ChangeType(args[i], parameters[i].ParameterType);
                    }
                }
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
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
