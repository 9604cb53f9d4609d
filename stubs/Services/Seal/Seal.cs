// Stands in for the electronic-seal service (appSettings BRATARENSealHttp; web/stubs/Seal.ashx here) that
// ComprehensiveAuditing asks to stamp an agreement: a form POST of esealId, pdfBase64, xIncrement, yIncrement and
// text, answered {"code":200,"msg":<stamped PDF, Base64>} or another code and the reason. It applies no seal: it
// answers the document back as it came, or code 400 when esealId or pdfBase64 is missing.
namespace Services
{
    public class Seal : StandIn<Seal>
    {
        protected override string Answer(Received request, ref int status)
        {
            string seal = request.Form["esealId"], pdf = request.Form["pdfBase64"];
            if (string.IsNullOrEmpty(seal) || string.IsNullOrEmpty(pdf))
                return "{\"code\":400,\"msg\":\"esealId and pdfBase64 are required\"}";
            return "{\"code\":200,\"msg\":\"" + pdf + "\"}";
        }
    }
}
