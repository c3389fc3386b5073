namespace Privevex.Noah.ActionConverters.RemHit.PRIVEVEXRemStandard501 {
    using System.Xml.Serialization;
    
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum MeasurementMode {
        
        Undefined,
        
        Sweep,
        
        FastFourierTransform,
        
        TimeMeasurement,
        
        Battery,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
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
        
        RainbowPassage,
        
        SpeechNoise,
        
        SpeechLike,
        
        LoudSpeech,
        
        OwnVoice,
        
        Icra2pb1f1mn,
        
        Icra3bsmnfn,
        
        Icra3bsmnmn,
        
        Icra6pbl,
        
        Icra6pbn,
        
        Icra6pbr,
        
        IcraUrgnml,
        
        IcraUrgnmn,
        
        IcraUrgnmr,
        
        SpeechNoiseILTASS,
        
        Aurins,
        
        ISTS,
        
        [System.Xml.Serialization.XmlEnumAttribute("ISTS-MPO")]
        ISTSMPO,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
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
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum UnaidedOrigin {
        
        Undefined,
        
        Measured,
        
        PredictedDSL4,
        
        PredictedDSL5,
        
        PredictedNalNl1,
        
        PredictedNalNl2,
        
        ManualEntered,
        
        KEMAR,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum ReferenceMicrophonePosition {
        
        Unknown,
        
        Head,
        
        FreeField,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum HearingInstrumentType {
        
        Unknown,
        
        BTE,
        
        BTEMini,
        
        ThinTubeOpen,
        
        RIC,
        
        RICMini,
        
        ITC,
        
        MC,
        
        CIC,
        
        IIC,
        
        FullShell,
        
        HalfShell,
        
        BodyWorn,
        
        BoneAnchored,
        
        SpectacleAir,
        
        SpectacleBone,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum MeasurementResolution {
        
        Undefined,
        
        OneThirdOctave,
        
        OneSixthOctave,
        
        OneTwelfthOctave,
        
        OneTwentyFourthOctave,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum RECDOrigin {
        
        Undefined,
        
        Inserts,
        
        Speaker,
        
        HIGenerator,
        
        ManuallyEntered,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum TransducerType {
        
        Undefined,
        
        None,
        
        Adapter,
        
        Speaker,
        
        HearingAid,
        
        RemProbe,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum CouplerAdapter {
        
        HA1,
        
        HA2,
        
        BodyAdapter,
        
        Other,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum CouplerType {
        
        Undefined,
        
        RealEar,
        
        Coupler711,
        
        Coupler2cc,
        
        Coupler04cc,
        
        FreiburgerConicalCoupler,
        
        FreiburgerConicalChildrenCoupler,
        
        EarSimulator,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum EarPiece {
        
        Undefined,
        
        None,
        
        Insert,
        
        CostumEarMould,
        
        OccludedEarMould,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum MeasurementIdentification {
        
        Undefined,
        
        Audiometry,
        
        UnaidedResponse,
        
        OccludedResponse,
        
        InsertionResponseCompensated,
        
        AidedResponse,
        
        InputOutput,
        
        MPOmeasurement,
        
        HarmonicDistortion,
        
        OcclusionEffect,
        
        RealEarToCouplerDifference,
        
        XSPL90,
        
        FrequencyResponse,
        
        InsertionResponseUncompensated,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.privevex.com/Measurement/RealEar/501")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    public enum FittingRule {
        
        Undefined,
        
        POGO,
        
        POGOII,
        
        NAL,
        
        NALProf,
        
        [System.Xml.Serialization.XmlEnumAttribute("NAL-NL1")]
        NALNL1,
        
        [System.Xml.Serialization.XmlEnumAttribute("NAL-NL2")]
        NALNL2,
        
        Berger,
        
        HalfGain,
        
        ThirdGain,
        
        DSL,
        
        DSLv5,
        
        DSLv42,
        
        LIBBY,
        
        Byrne,
        
        CoxMSU,
    }
}
