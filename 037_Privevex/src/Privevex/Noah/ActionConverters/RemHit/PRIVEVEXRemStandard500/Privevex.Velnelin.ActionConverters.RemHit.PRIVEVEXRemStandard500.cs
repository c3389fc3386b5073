namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard500 {
    using System.Xml.Serialization;
    
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum MeasurementMode {
        
        Undefined,
        
        Sweep,
        
        FastFourierTransform,
        
        TimeMeasurement,
        
        Battery,
        
        User1,
        
        User2,
        
        User3,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum SignalType {
        
        Undefined,
        
        Tone,
        
        Warble,
        
        NarrNoise,
        
        TwoTone,
        
        WhiteNoise,
        
        PinkNoise,
        
        SpeechNoise,
        
        Patient,
        
        User1,
        
        User2,
        
        User3,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum SignalOutputType {
        
        Undefined,
        
        InternalBox,
        
        ExternalBox,
        
        FreeField,
        
        InternalBoxCoil,
        
        ExternalBoxCoil,
        
        FreeFieldInductionCoil,
        
        AirConduction,
        
        User1,
        
        User2,
        
        User3,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum BatteryType {
        
        Undefined,
        
        None,
        
        Mercury,
        
        ZincAir,
        
        OtherType,
        
        User1,
        
        User2,
        
        User3,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum BatteryPillType {
        
        Undefined,
        
        None,
        
        Battery312,
        
        Battery13,
        
        Battery230,
        
        Battery675,
        
        User1,
        
        User2,
        
        User3,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum CouplerType {
        
        Undefined,
        
        None,
        
        RealEar,
        
        Coupler711,
        
        Coupler2cc,
        
        FreiburgerConicalCoupler,
        
        FreiburgerConicalChildrenCoupler,
        
        User1,
        
        User2,
        
        User3,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum HearingInstrumentType {
        
        Undefined,
        
        ITE,
        
        BTE,
        
        ITC,
        
        MITC,
        
        Body,
        
        User1,
        
        User2,
        
        User3,
        
        User4,
        
        User5,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum FittingRule {
        
        Undefined,
        
        POGO,
        
        POGOII,
        
        NAL,
        
        NALProf,
        
        Berger,
        
        HalfGain,
        
        ThirdGain,
        
        DSL,
        
        LIBBY,
        
        Byrne,
        
        CoxMSU,
        
        User1,
        
        User2,
        
        User3,
        
        User4,
        
        User5,
        
        User6,
        
        User7,
        
        User8,
        
        User9,
        
        User10,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum MeasurementIdentification {
        
        Undefined,
        
        Audiometry,
        
        TargetCurve,
        
        UnaidedResponse,
        
        OccludedResponse,
        
        InsertionResponseCompensated,
        
        AidedResponse,
        
        InputOutput,
        
        HarmonicDistortion,
        
        OcclusionEffect,
        
        RealEarToCouplerDifference,
        
        XSPL90,
        
        FullOnGain,
        
        FrequencyResponse,
        
        BatteryCurrent,
        
        IntermodulationDistortion,
        
        EquivalentInputNoise,
        
        AttackRecovery,
        
        InductionCoil,
        
        User1,
        
        User2,
        
        User3,
        
        InsertionResponseUncompensated,
    }
}
