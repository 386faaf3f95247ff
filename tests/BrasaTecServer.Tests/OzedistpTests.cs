/*
 * Tests DNOZEDISTP's payroll-event validation and its HTTP calls. Payevnt builds one PAYEVNT
 * document in which the timestamp, withheld amount and tax file number can be swapped, so each
 * test changes a single value. Schema errors are read back from XMLValidationErrors or the out
 * parameters. StartHttp hosts a loopback echo server that describes each request in its reply.
 * MakesItsHttpCalls uses it to check the method, bearer header, content type and body length.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BrasaTec.Server.OZEDISTP;
using Xunit;

namespace BrasaTecServer.Tests
{
    public class OzedistpTests
    {
        private static string Payevnt(string timestamp = "2024-07-15T09:00:00", string withheld = "300.00", string tfn = "123456782") => $@"<?xml version=""1.0"" encoding=""utf-8""?>
<PAYEVNT xmlns=""http://www.sbr.gov.au/ato/payevnt"">
  <Rp>
    <AustralianBusinessNumberId>51824753556</AustralianBusinessNumberId>
    <OrganisationNameDetailsOrganisationalNameT>Test Pty Ltd</OrganisationNameDetailsOrganisationalNameT>
    <Payroll>
      <PaymentRecordTransactionD>2024-07-15</PaymentRecordTransactionD>
      <InteractionRecordCt>1</InteractionRecordCt>
      <MessageTimestampGenerationDt>{timestamp}</MessageTimestampGenerationDt>
      <InteractionTransactionId>RUN-1</InteractionTransactionId>
      <AmendmentI>false</AmendmentI>
      <IncomeTaxPayAsYouGoWithholdingTaxWithheldA>{withheld}</IncomeTaxPayAsYouGoWithholdingTaxWithheldA>
      <RemunerationTotalGrossPaymentsWithholdingA>1000.00</RemunerationTotalGrossPaymentsWithholdingA>
    </Payroll>
  </Rp>
  <PAYEVNTEMP xmlns=""http://www.sbr.gov.au/ato/payevntemp"">
    <Payee>
      <Identifiers>
        <TaxFileNumberId>{tfn}</TaxFileNumberId>
        <EmploymentPayrollNumberId>E1</EmploymentPayrollNumberId>
      </Identifiers>
      <PersonNameDetails><FamilyNameT>Doe</FamilyNameT></PersonNameDetails>
      <RemunerationIncomeTaxPayAsYouGoWithholding>
        <PayrollPeriodStartD>2024-07-01</PayrollPeriodStartD>
        <PayrollPeriodEndD>2024-07-14</PayrollPeriodEndD>
        <IndividualNonBusinessGrossA>1000.00</IndividualNonBusinessGrossA>
        <IndividualNonBusinessWithholdingPaymentA>300.00</IndividualNonBusinessWithholdingPaymentA>
      </RemunerationIncomeTaxPayAsYouGoWithholding>
    </Payee>
  </PAYEVNTEMP>
</PAYEVNT>";

        [Fact]
        public void ValidatesAPayrollEventAgainstItsSchemas()
        {
            var stp = new DNOZEDISTP();
            Assert.True(stp.IsValidXML2018(Payevnt()), stp.XMLValidationErrors);
            // A tax file number with letters fails the schema. The error text starts with Line and
            // LinePos, then names the element.
            Assert.False(stp.IsValidXML2018(Payevnt(tfn: "12AB")));
            Assert.StartsWith("Line: 19 LinePos: ", stp.XMLValidationErrors);
            Assert.Contains("TaxFileNumberId", stp.XMLValidationErrors);
            // The 2020 schemas want an income type that this 2018 file lacks.
            Assert.False(stp.IsValidXML2020(Payevnt()));
        }

        [Fact]
        public void ValidatesAPayrollEventDeclaredAsUtf16()
        {
            // An XML string serialized in memory declares UTF-16.
            var stp = new DNOZEDISTP();
            Assert.True(stp.IsValidXML2018(Payevnt().Replace("encoding=\"utf-8\"", "encoding=\"utf-16\"")), stp.XMLValidationErrors);
        }

        [Fact]
        public void ValidatesAPayrollEventFileWithItsRules()
        {
            var stp = new DNOZEDISTP();
            var file = Encoding.UTF8.GetBytes(Payevnt());
            // The file form takes bytes and returns an error text and count. Errors is passed as
            // the assertion message so a failure shows it.
            Assert.True(stp.IsValidXML2018File(file, "2024-07-16T00:00:00", false, out var errors, out var count), errors);
            Assert.Equal(0, count);

            // The file says it was created before its run, and an update event must report no
            // PAYGW withheld and no gross payments.
            Assert.False(stp.IsValidXML2018File(file, "2024-07-14T00:00:00", true, out errors, out count));
            Assert.Equal(3, count);
            Assert.Contains("Line: 12 LinePos: 8", errors);
            Assert.Contains("ErrorLocation = PAYEVNT/Rp/Payroll/IncomeTaxPayAsYouGoWithholdingTaxWithheldA", errors);
        }

        private static (HttpListener, string) StartHttp(Func<HttpListenerRequest, string> answer)
        {
            // Binding port 0 lets the system pick a free port. The port is read and released so
            // HttpListener, which needs a fixed prefix, can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var prefix = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Stop is called, which ends the loop and the
                    // background task.
                    try { context = listener.GetContext(); } catch { return; }
                    var body = Encoding.UTF8.GetBytes(answer(context.Request));
                    // Only the path /missing gets 404; every other request gets 200 and the answer
                    // text.
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return (listener, prefix);
        }

        [Fact]
        public void MakesItsHttpCalls()
        {
            var (listener, prefix) = StartHttp(request =>
            {
                var body = new StreamReader(request.InputStream).ReadToEnd();
                // Echoes, separated by spaces, the method, the Authorization header, the media
                // type without parameters and the body length. A missing header or content type
                // leaves its field empty.
                return $"{request.HttpMethod} {request.Headers["Authorization"]} {request.ContentType?.Split(';')[0]} {body.Length}";
            });
            try
            {
                var stp = new DNOZEDISTP();
                Assert.True(stp.DoGET(prefix + "status", "tok"));
                // With no content type there is a double space before the zero body length.
                Assert.Equal("GET Bearer tok  0", stp.ResponseContent);

                Assert.True(stp.DoPOST(prefix + "token", "{\"a\":1}", "application/json", ""));
                Assert.Equal(200, stp.ResponseStatusCode);
                // An empty token sends no Authorization header, and the body {"a":1} is 7
                // characters.
                Assert.Equal("POST  application/json 7", stp.ResponseContent);

                Assert.True(stp.SubmitFile(prefix + "submit", "tok", "51824753556", "client", "PAYEVNT", "false", "pay.xml", Payevnt()));
                Assert.StartsWith("POST Bearer tok multipart/form-data", stp.ResponseContent);

                // On a 404, DoGET returns false but still keeps the status code.
                Assert.False(stp.DoGET(prefix + "missing", ""));
                Assert.Equal(404, stp.ResponseStatusCode);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
