using System;
using Autofac;

namespace Rendara.XamarinViewModelsBase
{
    /// <summary>
    /// Contenedor de servicios y ViewModels de la aplicación, sobre Autofac. Se registra todo antes
    /// de Buid y después se resuelve.
    /// </summary>
    public class Locator
    {
        static readonly Lazy<Locator> _instance = new Lazy<Locator>(() => new Locator());

        ContainerBuilder _builder;
        IContainer _container;

        public static Locator Instance => _instance.Value;

        public Locator()
        {
            _builder = new ContainerBuilder();
        }

        #region Métodos públicos

        public void Register<T>() where T : class
        {
            _builder.RegisterType<T>();
        }

        public void Register<TInterface, TImplementation>() where TImplementation : TInterface
        {
            _builder.RegisterType<TImplementation>().As<TInterface>();
        }

        public void RegisterSingleton<TInterface, TImplementation>() where TImplementation : TInterface
        {
            _builder.RegisterType<TImplementation>().As<TInterface>().SingleInstance();
        }

        /// <summary>
        /// Construye el contenedor; a partir de aquí se resuelve con lo registrado hasta ahora.
        /// </summary>
        public void Buid()
        {
            _container = _builder.Build();
            _builder = new ContainerBuilder();
        }

        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        public object Resolve(Type type)
        {
            return _container.Resolve(type);
        }

        #endregion
    }
}
