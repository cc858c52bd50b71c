namespace zkemkeeper {
    
    
    /// <summary>
    ///_IZKEMEvents_OnAttTransactionExEventHandler を表します。
    ///</summary>
    [System.Runtime.InteropServices.TypeIdentifier("fe9ded34-e159-408e-8490-b720a5e632c7", "zkemkeeper._IZKEMEvents_OnAttTransactionExEventHandler")]
    public delegate void _IZKEMEvents_OnAttTransactionExEventHandler([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string EnrollNumber, 
                    [System.Runtime.InteropServices.InAttribute()] int IsInValid, [System.Runtime.InteropServices.InAttribute()] int AttState, [System.Runtime.InteropServices.InAttribute()] int VerifyMethod, [System.Runtime.InteropServices.InAttribute()] int Year, [System.Runtime.InteropServices.InAttribute()] int Month, [System.Runtime.InteropServices.InAttribute()] int Day, [System.Runtime.InteropServices.InAttribute()] int Hour, [System.Runtime.InteropServices.InAttribute()] int Minute, [System.Runtime.InteropServices.InAttribute()] int Second, [System.Runtime.InteropServices.InAttribute()] int WorkCode);
}
