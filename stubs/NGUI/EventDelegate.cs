// Stand-in for NGUI's EventDelegate: a target component, a method name and the arguments to call it with.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	[SerializeField] private MonoBehaviour m_target;
	[SerializeField] private string m_methodName;
	[SerializeField] private object[] m_arguments;

	public MonoBehaviour target { get { return m_target; } }
	public string methodName { get { return m_methodName; } }
	public object[] arguments { get { return m_arguments; } }

	public EventDelegate()
	{
	}

	public EventDelegate(MonoBehaviour target, string methodName, params object[] arguments)
	{
		m_target = target;
		m_methodName = methodName;
		m_arguments = arguments;
	}

	// Calls the method by name on the target (private ok, base classes too); false when the target is gone or has no such method.
	public bool Execute()
	{
		if (m_target == null || string.IsNullOrEmpty(m_methodName))
			return false;
		for (Type type = m_target.GetType(); type != null; type = type.BaseType)
		{
			MethodInfo method = type.GetMethod(m_methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (method == null)
				continue;
			method.Invoke(m_target, method.GetParameters().Length == 0 ? null : m_arguments);
			return true;
		}
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del != null)
				del.Execute();
		}
	}

	public static void Add(List<EventDelegate> list, EventDelegate del)
	{
		if (list != null && del != null)
			list.Add(del);
	}
}
