/*
 * Declares four payment gateway operations, each returning an untyped object.
 */
namespace PRITANIX.PaymentGateWayBll
{
    interface IPaymentGateWay
    {
        object CreateOrder();
        object ValidatePayment();
        object GetPayement();
        object CreatePaymentInterface();
    }
}
