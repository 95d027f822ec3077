/*
 * Tests IocManager's registration rules on a new container per test rather than on
 * IocManager.Instance. It covers default and named registrations, singleton and transient
 * lifetimes, open generic types, and registrations made after a resolve.
 */
using System.Linq;
using LORRITOR.Zeus.Core.Model.Ioc;
using WeR.Infrastructure.Infrastructure.Ioc;
using Xunit;

namespace Adl.Tests.Infrastructure
{
    public class IocManagerTests
    {
        public interface IShape { }
        public class Square : IShape { }
        public class Circle : IShape { }
        public interface IFormatter<T> { T Format(); }
        public class TextFormatter : IFormatter<string> { public string Format() => "text"; }
        public class Box<T> : IFormatter<T> { public T Format() => default; }

        [Fact]
        public void Named_registrations_stand_beside_the_default_one_and_ResolveAll_returns_them()
        {
            var ioc = new IocManager();
            // An empty container returns an empty sequence from ResolveAll instead of throwing.
            Assert.Empty(ioc.ResolveAll<IShape>());

            ioc.RegisterType<IShape, Square>();
            ioc.RegisterType<IShape, Circle>(nameof(Circle), IocRegistrationLifetime.InstancePerDependency);

            Assert.IsType<Square>(ioc.Resolve<IShape>());
            Assert.IsType<Circle>(ioc.Resolve<IShape>(nameof(Circle)));
            // ResolveAll returns only the named Circle, not the unnamed default Square.
            Assert.IsType<Circle>(Assert.Single(ioc.ResolveAll<IShape>()));
        }

        [Fact]
        public void Lifetimes_give_one_instance_or_a_new_one_each_time()
        {
            var ioc = new IocManager();
            ioc.RegisterType<IShape, Square>(iocLifetime: IocRegistrationLifetime.Singleton);
            ioc.RegisterType<IShape, Circle>(nameof(Circle), iocRegistrationLifetime: IocRegistrationLifetime.Transient);

            // The singleton gives the same object on each resolve, while the transient named
            // Circle gives a new one each time.
            Assert.Same(ioc.Resolve<IShape>(), ioc.Resolve<IShape>());
            Assert.NotSame(ioc.Resolve<IShape>(nameof(Circle)), ioc.Resolve<IShape>(nameof(Circle)));
        }

        [Fact]
        public void Open_generics_are_closed_on_resolve_or_against_the_class_registered()
        {
            var ioc = new IocManager();
            ioc.RegisterType(typeof(IFormatter<>), typeof(Box<>));
            ioc.RegisterType(typeof(IFormatter<>), typeof(TextFormatter), nameof(TextFormatter));

            // The open Box<> is closed to Box<int> for the type asked for.
            Assert.IsType<Box<int>>(ioc.Resolve(typeof(IFormatter<int>)));
            // TextFormatter, registered by name against the open IFormatter<>, is what
            // IFormatter<string> resolves to under that name.
            Assert.Equal("text", ioc.Resolve<IFormatter<string>>(nameof(TextFormatter)).Format());
        }

        [Fact]
        public void Registration_after_the_first_resolve_is_seen()
        {
            var ioc = new IocManager();
            ioc.RegisterType<IShape, Square>();
            Assert.IsType<Square>(ioc.Resolve<IShape>());

            ioc.RegisterType<IShape, Circle>("late");

            // A name registered after the first resolve still resolves, and ResolveAll then holds
            // just that named one.
            Assert.IsType<Circle>(ioc.Resolve<IShape>("late"));
            Assert.Single(ioc.ResolveAll<IShape>());
        }
    }
}
