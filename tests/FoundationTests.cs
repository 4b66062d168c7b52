using System;
using System.Collections.Generic;
using KitchenParadise.Foundation.Base.Configuration;
using KitchenParadise.Foundation.Unity.Configuration;
using KitchenParadise.Foundation.Unity.SplitTesting;
using UnityEngine;
using Xunit;

public class FoundationTests
{
    class NamedConfiguration : ScriptableConfiguration
    {
        public override void RegisterSelf(ConfigurationManager manager)
        {
            // Each configuration adds its own name, so the list shows the order in which the tree
            // is applied.
            manager.Register<ICollection<string>>(names => names.Add(name));
        }
    }

    static ScriptableConfiguration Named(string name)
    {
        var configuration = ScriptableObject.CreateInstance<NamedConfiguration>();
        configuration.name = name;
        return configuration;
    }

    [Fact]
    public void TheConfigurationTreeIsAppliedDepthFirstInArrayOrder()
    {
        var inner = ScriptableObject.CreateInstance<UnityConfigurationMaster>();
        inner.scriptableConfigurers = new[] { Named("a"), Named("b") };
        var cohort = ScriptableObject.CreateInstance<CohortConfigurationMaster>();
        cohort.scriptableConfigurers = new[] { inner, Named("c") };
        var manager = new ConfigurationManager();
        cohort.RegisterConfigurations(manager);
        // Registered for string, this must never run on a List<string> target, because Configure
        // picks configurers by the target's type.
        manager.Register<string>(s => throw new InvalidOperationException());

        var names = new List<string>();
        manager.Configure(names);

        Assert.Equal(new[] { "a", "b", "c" }, names);
    }

    class Listener : EventListener
    {
        public int calls;
        public Action onEvent = () => { };

        public void OnEvent(GameEvent evt, object sender)
        {
            calls++;
            onEvent();
        }
    }

    [Fact]
    public void EventsReachTheListenersRegisteredWhenTheyStart()
    {
        var events = new EventManager();
        var first = new Listener();
        var second = new Listener();
        // Unregistering second during the first propagation still lets it receive that event,
        // because the listeners are fixed as the propagation starts. It misses only the next one.
        first.onEvent = () => events.UnRegister(second);
        events.Register(first);
        // Registering the same listener twice has no extra effect: first is called once per event,
        // 2 times in all.
        events.Register(first);
        events.Register(second);

        events.Propagate(new GameEvent(), this);
        events.Propagate(new GameEvent(), this);

        Assert.Equal(2, first.calls);
        Assert.Equal(1, second.calls);
    }

    [Fact]
    public void ALaterServiceOfTheSameClassReplacesTheFirst()
    {
        var clock = new KitchenParadise.Foundation.SystemUtilities.SystemClock();
        // Services are keyed by class, so the second SystemClock replaces the first.
        ServiceLocator.Register(new KitchenParadise.Foundation.SystemUtilities.SystemClock());
        ServiceLocator.Register(clock);

        Assert.Same(clock, ServiceLocator.Find<KitchenParadise.Foundation.SystemUtilities.SystemClock>());
        // Finding an unregistered class throws, and the message names that class.
        Assert.Contains("FoundationTests", Assert.Throws<InvalidOperationException>(() => ServiceLocator.Find<FoundationTests>()).Message);
    }
}
