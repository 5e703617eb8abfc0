/*
 * Contract with four synchronous calls, each taking one request model and returning its matching
 * response type: create payment, create token, find payments and get payment details.
 */
using ObroLor.Integration.PayZen.Models;

namespace ObroLor.Integration.PayZen.Contracts
{
    public interface IPayZenAPI
    {
        createPaymentResponse CreatePayment(createPayment createPayment);
        createTokenResponse CreateToken(createToken createToken);
        findPaymentsResponse FindPayments(findPayments findPayments);
        getPaymentDetailsResponse GetPaymentDetails(getPaymentDetails getPaymentDetails);
    }
}
