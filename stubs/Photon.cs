// Stand-in for Photon networking and its server: nothing is sent anywhere. PhotonView.RPC keeps each
// message; Receive delivers one to a view as the other device would, by name to its [PunRPC] methods.
using System;
using System.Collections.Generic;
using System.Reflection;

public static class PhotonNetwork
{
	// Whether a session is up; the example or a test sets it.
	public static bool connected;
}

public enum PhotonTargets
{
	All,
	Others
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public struct Message
	{
		public string methodName;
		public PhotonTargets target;
		public object[] parameters;
	}

	// Every message this view sent, in order.
	public readonly List<Message> sent = new List<Message>();

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		sent.Add(new Message { methodName = methodName, target = target, parameters = parameters });
	}

	/// <summary>
	/// Calls the [PunRPC] method of that name on this view's object, as a received message does.
	/// </summary>
	public void Receive(string methodName, params object[] parameters)
	{
		foreach (UnityEngine.MonoBehaviour behaviour in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && method.IsDefined(typeof(PunRPC), true))
			{
				method.Invoke(behaviour, parameters);
			}
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get { return GetComponent<PhotonView>(); }
		}
	}
}
