using System.Linq;
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using Xunit;

namespace SurveyMobile.Tests
{
    public class DtoTests
    {
        [Fact]
        public void EveryRequestNamesItsResponse()
        {
            var requests = typeof(LoginRequest).Assembly.GetTypes().Where(t => t.Namespace == typeof(LoginRequest).Namespace && t.IsClass && !t.IsNested);
            foreach (var request in requests)
            {
                Assert.Contains(request.GetInterfaces(), i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IReturn<>));
            }
        }
    }
}
