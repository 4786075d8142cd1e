// Stand-in for TinyIoC: the container (registrations, lifetimes, resolution) as the app calls it.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace TinyIoC
{
    /// <summary>Thrown when a type cannot be resolved or constructed</summary>
    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type type)
            : base("Unable to resolve type: " + type.FullName)
        {
        }

        public TinyIoCResolutionException(Type type, Exception innerException)
            : base("Unable to resolve type: " + type.FullName, innerException)
        {
        }
    }

    /// <summary>The container: maps a type (and an optional name) to the factory that makes its object</summary>
    public sealed class TinyIoCContainer
    {
        private static readonly TinyIoCContainer _Current = new TinyIoCContainer();

        /// <summary>The application's container</summary>
        public static TinyIoCContainer Current
        {
            get { return _Current; }
        }

        // Key: the registered type and its name ("" for an unnamed registration).
        private readonly ConcurrentDictionary<(Type, string), ObjectFactory> _RegisteredTypes = new ConcurrentDictionary<(Type, string), ObjectFactory>();

        public TinyIoCContainer()
        {
            // TinyIoC built with TinyMessenger registers the hub itself, as one instance.
            Register<TinyMessenger.ITinyMessengerHub, TinyMessenger.TinyMessengerHub>();
        }

        #region Registration
        /// <summary>Registers a concrete type as itself; a new instance on every resolve unless made a singleton</summary>
        public RegisterOptions Register<RegisterType>()
            where RegisterType : class
        {
            return AddUpdateRegistration(typeof(RegisterType), string.Empty, GetDefaultObjectFactory(typeof(RegisterType), typeof(RegisterType)));
        }

        /// <summary>Registers a ready instance: every resolve returns it</summary>
        public RegisterOptions Register<RegisterType>(RegisterType instance)
            where RegisterType : class
        {
            return AddUpdateRegistration(typeof(RegisterType), string.Empty, new InstanceFactory(instance));
        }

        /// <summary>Registers an implementation for a type; a singleton when the type is an interface or abstract</summary>
        public RegisterOptions Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            return Register<RegisterType, RegisterImplementation>(string.Empty);
        }

        /// <summary>Registers an implementation for a type under a name; a second registration under the same name replaces the first</summary>
        public RegisterOptions Register<RegisterType, RegisterImplementation>(string name)
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            return AddUpdateRegistration(typeof(RegisterType), name, GetDefaultObjectFactory(typeof(RegisterType), typeof(RegisterImplementation)));
        }

        private RegisterOptions AddUpdateRegistration(Type registerType, string name, ObjectFactory factory)
        {
            name = name ?? string.Empty;
            _RegisteredTypes[(registerType, name)] = factory;
            return new RegisterOptions(this, (registerType, name));
        }

        private static ObjectFactory GetDefaultObjectFactory(Type registerType, Type registerImplementation)
        {
            if (registerType.IsInterface || registerType.IsAbstract)
                return new SingletonFactory(registerImplementation);

            return new MultiInstanceFactory(registerImplementation);
        }

        /// <summary>Changes the lifetime of the registration just made</summary>
        public sealed class RegisterOptions
        {
            private readonly TinyIoCContainer _Container;
            private readonly (Type, string) _Registration;

            internal RegisterOptions(TinyIoCContainer container, (Type, string) registration)
            {
                _Container = container;
                _Registration = registration;
            }

            /// <summary>One instance, made on the first resolve</summary>
            public RegisterOptions AsSingleton()
            {
                _Container._RegisteredTypes[_Registration] = _Container._RegisteredTypes[_Registration].SingletonVariant;
                return this;
            }

            /// <summary>A new instance on every resolve</summary>
            public RegisterOptions AsMultiInstance()
            {
                _Container._RegisteredTypes[_Registration] = _Container._RegisteredTypes[_Registration].MultiInstanceVariant;
                return this;
            }
        }
        #endregion

        #region Resolution
        /// <summary>Resolves a type: its unnamed registration, else a new instance of a concrete type</summary>
        public ResolveType Resolve<ResolveType>()
            where ResolveType : class
        {
            return (ResolveType)ResolveInternal(typeof(ResolveType), string.Empty);
        }

        /// <summary>Resolves a named registration, falling back to the unnamed resolution when the name is not registered</summary>
        public ResolveType Resolve<ResolveType>(string name)
            where ResolveType : class
        {
            return (ResolveType)ResolveInternal(typeof(ResolveType), name);
        }

        /// <summary>Resolves a type given at run time</summary>
        public object Resolve(Type resolveType)
        {
            return ResolveInternal(resolveType, string.Empty);
        }

        /// <summary>Resolves a type, giving false (and null) instead of throwing when it cannot be resolved</summary>
        public bool TryResolve<ResolveType>(out ResolveType resolvedType)
            where ResolveType : class
        {
            try
            {
                resolvedType = Resolve<ResolveType>();
                return true;
            }
            catch (TinyIoCResolutionException)
            {
                resolvedType = default(ResolveType);
                return false;
            }
        }

        private object ResolveInternal(Type resolveType, string name)
        {
            ObjectFactory factory;
            if (!string.IsNullOrEmpty(name) && _RegisteredTypes.TryGetValue((resolveType, name), out factory))
                return factory.GetObject(this);

            if (_RegisteredTypes.TryGetValue((resolveType, string.Empty), out factory))
                return factory.GetObject(this);

            // Not registered: a concrete type is constructed, a new instance each time.
            if (!IsConstructable(resolveType))
                throw new TinyIoCResolutionException(resolveType);

            return ConstructType(resolveType);
        }

        private bool CanResolve(Type type)
        {
            return _RegisteredTypes.ContainsKey((type, string.Empty)) || (IsConstructable(type) && GetBestConstructor(type) != null);
        }

        private static bool IsConstructable(Type type)
        {
            return type.IsClass && !type.IsAbstract && type != typeof(string) && !type.ContainsGenericParameters;
        }

        // The public constructor with the most parameters that can all be resolved.
        private ConstructorInfo GetBestConstructor(Type type)
        {
            return type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
        }

        private object ConstructType(Type implementationType)
        {
            var constructor = GetBestConstructor(implementationType);
            if (constructor == null)
                throw new TinyIoCResolutionException(implementationType);

            var args = constructor.GetParameters().Select(p => ResolveInternal(p.ParameterType, string.Empty)).ToArray();
            try
            {
                return constructor.Invoke(args);
            }
            catch (TargetInvocationException ex)
            {
                throw new TinyIoCResolutionException(implementationType, ex.InnerException);
            }
        }
        #endregion

        #region Object factories
        private abstract class ObjectFactory
        {
            public abstract object GetObject(TinyIoCContainer container);

            public abstract ObjectFactory SingletonVariant { get; }

            public abstract ObjectFactory MultiInstanceVariant { get; }
        }

        /// <summary>A new instance on every resolve</summary>
        private sealed class MultiInstanceFactory : ObjectFactory
        {
            private readonly Type _ImplementationType;

            public MultiInstanceFactory(Type implementationType)
            {
                _ImplementationType = implementationType;
            }

            public override object GetObject(TinyIoCContainer container)
            {
                return container.ConstructType(_ImplementationType);
            }

            public override ObjectFactory SingletonVariant
            {
                get { return new SingletonFactory(_ImplementationType); }
            }

            public override ObjectFactory MultiInstanceVariant
            {
                get { return this; }
            }
        }

        /// <summary>One instance, made on the first resolve</summary>
        private sealed class SingletonFactory : ObjectFactory
        {
            private readonly Type _ImplementationType;
            private readonly object _SingletonLock = new object();
            private object _Current;

            public SingletonFactory(Type implementationType)
            {
                _ImplementationType = implementationType;
            }

            public override object GetObject(TinyIoCContainer container)
            {
                lock (_SingletonLock)
                {
                    if (_Current == null)
                        _Current = container.ConstructType(_ImplementationType);

                    return _Current;
                }
            }

            public override ObjectFactory SingletonVariant
            {
                get { return this; }
            }

            public override ObjectFactory MultiInstanceVariant
            {
                get { return new MultiInstanceFactory(_ImplementationType); }
            }
        }

        /// <summary>The instance that was registered</summary>
        private sealed class InstanceFactory : ObjectFactory
        {
            private readonly object _Instance;

            public InstanceFactory(object instance)
            {
                _Instance = instance;
            }

            public override object GetObject(TinyIoCContainer container)
            {
                return _Instance;
            }

            public override ObjectFactory SingletonVariant
            {
                get { return this; }
            }

            public override ObjectFactory MultiInstanceVariant
            {
                get { return new MultiInstanceFactory(_Instance.GetType()); }
            }
        }
        #endregion
    }
}
