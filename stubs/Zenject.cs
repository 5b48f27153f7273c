// Stand-in for Zenject: a container of single instances, [Inject] methods, installers, and a
// SceneContext that installs and injects the scene on Awake.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute
    {
    }

    public class DiContainer
    {
        internal readonly Dictionary<Type, Lazy<object>> singles = new Dictionary<Type, Lazy<object>>();

        public Binding<TContract> Bind<TContract>() => new Binding<TContract>(this);

        public void Inject(object injectable)
        {
            for (Type type = injectable.GetType(); type != null; type = type.BaseType)
            {
                // Only [Inject] methods are called, including those on base types; [Inject] fields
                // and properties stay unset, unlike Zenject, which fills them too.
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.GetCustomAttribute<InjectAttribute>() != null)
                    {
                        method.Invoke(injectable, method.GetParameters().Select(p => singles[p.ParameterType].Value).ToArray());
                    }
                }
            }
        }
    }

    public class Binding<TContract>
    {
        private readonly DiContainer container;
        private Type concrete = typeof(TContract);

        internal Binding(DiContainer container)
        {
            this.container = container;
        }

        public Binding<TContract> To<TConcrete>() where TConcrete : TContract
        {
            concrete = typeof(TConcrete);
            return this;
        }

        // One instance, made on first request, serves every request.
        public void AsSingle()
        {
            Type type = concrete;
            container.singles[typeof(TContract)] = new Lazy<object>(() =>
            {
                object instance = Activator.CreateInstance(type);
                container.Inject(instance);
                return instance;
            });
        }
    }

    public class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        public virtual void InstallBindings()
        {
        }

        internal void Install(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }
    }

    public class SceneContext : MonoBehaviour
    {
        private void Awake()
        {
            var container = new DiContainer();
            // Every live installer runs, not only those listed on the context as in Zenject.
            foreach (var installer in Host.Live<MonoInstaller>())
            {
                installer.Install(container);
            }

            foreach (var behaviour in Host.Live<MonoBehaviour>())
            {
                container.Inject(behaviour);
            }
        }
    }
}
