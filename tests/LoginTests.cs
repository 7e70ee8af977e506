/*
 * Checks that the seeded operator logs in and gets back its id, name and validity period, all as
 * strings, and that a wrong password answers 2.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace RFInterfaceLib.Tests
{
    [Collection("Server")]
    public class LoginTests
    {
        [Fact]
        public void Login_SeededOperator_AnswersOperatorAndRejectsWrongPassword()
        {
            JObject ok = Api.Call("Login", new { userAccount = "admin", userPassword = "123456" });
            Assert.Equal(0, (int)ok["resCode"]);
            Assert.Equal("1", (string)ok["userID"]);
            Assert.Equal("管理员", (string)ok["userName"]);
            Assert.Equal("2024-01-01 08:00:00", (string)ok["beginTime"]);
            Assert.Equal("2124-01-01 08:00:00", (string)ok["endTime"]);

            Assert.Equal(2, (int)Api.Call("Login", new { userAccount = "admin", userPassword = "wrong" })["resCode"]);
        }
    }
}
