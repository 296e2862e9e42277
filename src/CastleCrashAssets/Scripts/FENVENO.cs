namespace FENVENO { }
