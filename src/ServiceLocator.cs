using System;
using System.Collections.Generic;

/// <summary>
/// Holds one service of each class. Registering another of the same class replaces it.
/// </summary>
public static class ServiceLocator
{
    private static readonly List<Service> services = new List<Service>();

    public static void Register(Service service)
    {
        services.RemoveAll(s => s.GetType() == service.GetType());
        services.Add(service);
    }

    public static T Find<T>()
    {
        foreach (var service in services)
        {
            if (service is T found)
            {
                return found;
            }
        }
        throw new InvalidOperationException("No service registered for " + typeof(T).Name);
    }
}
