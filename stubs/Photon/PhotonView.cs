// Stand-in for Photon PUN's PhotonView, [PunRPC], RpcTarget, PhotonMessageInfo and PhotonTransformView: RPCs that reach the local client run its [PunRPC] methods by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public enum RpcTarget { All = 0, Others = 1, MasterClient = 2, AllViaServer = 5 }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
        private static readonly Dictionary<Type, MethodInfo[]> cache = new Dictionary<Type, MethodInfo[]>();

        internal static MethodInfo[] MethodsOf(Type type)
        {
            if (cache.TryGetValue(type, out MethodInfo[] found)) return found;
            List<MethodInfo> methods = new List<MethodInfo>();
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.IsDefined(typeof(PunRPC), true)) methods.Add(m);
            return cache[type] = methods.ToArray();
        }
    }

    public struct PhotonMessageInfo
    {
        public readonly Player Sender;

        internal PhotonMessageInfo(Player sender) { Sender = sender; }
    }

    public class PhotonView : MonoBehaviour
    {
        [SerializeField] private int viewIdField;

        public int ViewID { get { return viewIdField; } set { viewIdField = value; } }
        // The player whose actor number the view id carries (id / 1000); a scene view (id below 1000) belongs to the master client.
        public Player Owner { get { return PhotonNetwork.ViewOwner(viewIdField); } }

        public void RPC(string methodName, RpcTarget target, params object[] parameters) { PhotonNetwork.RPC(this, methodName, target, null, parameters); }
        public void RPC(string methodName, Player targetPlayer, params object[] parameters) { PhotonNetwork.RPC(this, methodName, RpcTarget.Others, targetPlayer, parameters); }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        private PhotonView pvCache;

        public PhotonView photonView
        {
            get
            {
                if (pvCache == null) pvCache = GetComponentInParent<PhotonView>();
                return pvCache;
            }
        }
    }

    // Sends its transform to the other clients and applies theirs; the local client has no other client, so it only carries its enabled flag.
    public class PhotonTransformView : MonoBehaviourPun { }
}
