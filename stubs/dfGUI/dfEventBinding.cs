// Stand-in for the dfGUI UI library: dfEventBinding connects an event of a component (DataSource,
// found by name) to a method of another component (DataTarget, found by name), as dfGUI does by
// reflection. The target method gets as many of the event's arguments as it takes.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;

public class dfEventBinding : MonoBehaviour
{
	public dfComponentMemberInfo DataSource;
	public dfComponentMemberInfo DataTarget;

	[NonSerialized] private EventInfo boundEvent;
	[NonSerialized] private Component boundSource;
	[NonSerialized] private Delegate handler;

	private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public void OnEnable()
	{
		if (DataSource != null && DataSource.Component != null && DataTarget != null)
			Bind();
	}

	public void OnDisable()
	{
		Unbind();
	}

	public void Bind()
	{
		if (handler != null)
			return;
		boundSource = DataSource.Component;
		boundEvent = boundSource.GetType().GetEvent(DataSource.MemberName, Members);
		if (boundEvent == null)
			throw new MissingMemberException(boundSource.GetType().Name, DataSource.MemberName);
		// A delegate of the event's own type that passes its arguments on to Relay.
		ParameterExpression[] ps = boundEvent.EventHandlerType.GetMethod("Invoke").GetParameters()
			.Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
		Expression args = Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object))));
		Expression call = Expression.Call(Expression.Constant(this), typeof(dfEventBinding).GetMethod("Relay", Members), args);
		handler = Expression.Lambda(boundEvent.EventHandlerType, call, ps).Compile();
		boundEvent.AddEventHandler(boundSource, handler);
	}

	public void Unbind()
	{
		if (handler == null)
			return;
		boundEvent.RemoveEventHandler(boundSource, handler);
		handler = null;
	}

	private void Relay(object[] args)
	{
		Component target = DataTarget.Component;
		if (target == null)
			return;
		MethodInfo method = target.GetType().GetMethods(Members)
			.Where(m => m.Name == DataTarget.MemberName && Accepts(m.GetParameters(), args))
			.OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
		if (method == null)
			throw new MissingMethodException(target.GetType().Name, DataTarget.MemberName);
		method.Invoke(target, args.Take(method.GetParameters().Length).ToArray());
	}

	private static bool Accepts(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length > args.Length)
			return false;
		for (int i = 0; i < ps.Length; i++)
		{
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
				return false;
		}
		return true;
	}
}
