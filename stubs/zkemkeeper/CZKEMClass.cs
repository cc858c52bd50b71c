// Stand-in for zkemkeeper.CZKEMClass, the name of the SDK's COM class behind the CZKEM interface, as
// 001's barcode page creates it; it is the same terminal client as CZKEM.
namespace zkemkeeper
{
    public class CZKEMClass : CZKEM
    {
    }
}
