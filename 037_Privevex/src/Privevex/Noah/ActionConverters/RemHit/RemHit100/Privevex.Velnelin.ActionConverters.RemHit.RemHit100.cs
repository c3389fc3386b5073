namespace Privevex.Noah.ActionConverters.RemHit.RemHit100 {
    
    /// <summary>
    /// Type declaration for type TMeasMode
    /// </summary>
    public enum TMeasMode : short {
        /// <summary>
        /// Value member Sweep
        /// </summary>
        Sweep = 1,
        /// <summary>
        /// Value member FastFourierTransform
        /// </summary>
        FastFourierTransform = 2,
        /// <summary>
        /// Value member TimeMeasurement
        /// </summary>
        TimeMeasurement = 3,
        /// <summary>
        /// Value member Battery
        /// </summary>
        Battery = 4,
        /// <summary>
        /// Value member User1
        /// </summary>
        User1 = 5,
        /// <summary>
        /// Value member User2
        /// </summary>
        User2 = 6,
        /// <summary>
        /// Value member User3
        /// </summary>
        User3 = 7,
        /// <summary>
        /// Value member Undefined
        /// </summary>
        Undefined = -32767,
    }
    
    /// <summary>
    /// Type declaration for type TMeasurement
    /// </summary>
    public enum TMeasurement : short {
        /// <summary>
        /// Value member Audiometry
        /// </summary>
        Audiometry = 1,
        /// <summary>
        /// Value member TargetCurve
        /// </summary>
        TargetCurve = 2,
        /// <summary>
        /// Value member UnaidedResponse
        /// </summary>
        UnaidedResponse = 3,
        /// <summary>
        /// Value member OccludedResponse
        /// </summary>
        OccludedResponse = 4,
        /// <summary>
        /// Value member InsertionResponseCompensated
        /// </summary>
        InsertionResponseCompensated = 5,
        /// <summary>
        /// Value member AidedResponse
        /// </summary>
        AidedResponse = 6,
        /// <summary>
        /// Value member InputOutput
        /// </summary>
        InputOutput = 7,
        /// <summary>
        /// Value member HarmonicDistortion
        /// </summary>
        HarmonicDistortion = 8,
        /// <summary>
        /// Value member OcclusionEffect
        /// </summary>
        OcclusionEffect = 9,
        /// <summary>
        /// Value member RealEarToCouplerDifference
        /// </summary>
        RealEarToCouplerDifference = 10,
        /// <summary>
        /// Value member XSPL90
        /// </summary>
        XSPL90 = 11,
        /// <summary>
        /// Value member FullOnGain
        /// </summary>
        FullOnGain = 12,
        /// <summary>
        /// Value member FrequencyResponse
        /// </summary>
        FrequencyResponse = 13,
        /// <summary>
        /// Value member BatteryCurrent
        /// </summary>
        BatteryCurrent = 14,
        /// <summary>
        /// Value member IntermodulationDistortion
        /// </summary>
        IntermodulationDistortion = 15,
        /// <summary>
        /// Value member EquivalentInputNoise
        /// </summary>
        EquivalentInputNoise = 16,
        /// <summary>
        /// Value member AttackRecovery
        /// </summary>
        AttackRecovery = 17,
        /// <summary>
        /// Value member InductionCoil
        /// </summary>
        InductionCoil = 18,
        /// <summary>
        /// Value member User1
        /// </summary>
        User1 = 19,
        /// <summary>
        /// Value member User2
        /// </summary>
        User2 = 20,
        /// <summary>
        /// Value member User3
        /// </summary>
        User3 = 21,
        /// <summary>
        /// Value member InsertionResponseUncompensated
        /// </summary>
        InsertionResponseUncompensated = 50,
        /// <summary>
        /// Value member Undefined
        /// </summary>
        Undefined = -32767,
    }
    
    /// <summary>
    /// Type declaration for type TSignalType
    /// </summary>
    public enum TSignalType : short {
        /// <summary>
        /// Value member Tone
        /// </summary>
        Tone = 1,
        /// <summary>
        /// Value member Warble
        /// </summary>
        Warble = 2,
        /// <summary>
        /// Value member NarrNoise
        /// </summary>
        NarrNoise = 3,
        /// <summary>
        /// Value member TwoTone
        /// </summary>
        TwoTone = 4,
        /// <summary>
        /// Value member WhiteNoise
        /// </summary>
        WhiteNoise = 5,
        /// <summary>
        /// Value member PinkNoise
        /// </summary>
        PinkNoise = 6,
        /// <summary>
        /// Value member SpeechNoise
        /// </summary>
        SpeechNoise = 7,
        /// <summary>
        /// Value member Patient
        /// </summary>
        Patient = 8,
        /// <summary>
        /// Value member User1
        /// </summary>
        User1 = 9,
        /// <summary>
        /// Value member User2
        /// </summary>
        User2 = 10,
        /// <summary>
        /// Value member User3
        /// </summary>
        User3 = 11,
        /// <summary>
        /// Value member Undefined
        /// </summary>
        Undefined = -32767,
    }
    
    /// <summary>
    /// Type declaration for type TSignalOutput
    /// </summary>
    public enum TSignalOutput : short {
        /// <summary>
        /// Value member InternalBox
        /// </summary>
        InternalBox = 1,
        /// <summary>
        /// Value member ExternalBox
        /// </summary>
        ExternalBox = 2,
        /// <summary>
        /// Value member FreeField
        /// </summary>
        FreeField = 3,
        /// <summary>
        /// Value member InternalBoxCoil
        /// </summary>
        InternalBoxCoil = 4,
        /// <summary>
        /// Value member ExternalBoxCoil
        /// </summary>
        ExternalBoxCoil = 5,
        /// <summary>
        /// Value member FreeFieldInductionCoil
        /// </summary>
        FreeFieldInductionCoil = 6,
        /// <summary>
        /// Value member AirConduction
        /// </summary>
        AirConduction = 7,
        /// <summary>
        /// Value member User1
        /// </summary>
        User1 = 8,
        /// <summary>
        /// Value member User2
        /// </summary>
        User2 = 9,
        /// <summary>
        /// Value member User3
        /// </summary>
        User3 = 10,
        /// <summary>
        /// Value member Undefined
        /// </summary>
        Undefined = -32767,
    }
    
    /// <summary>
    /// Type declaration for type TBattType
    /// </summary>
    public enum TBattType : short {
        /// <summary>
        /// Value member None
        /// </summary>
        None = 1,
        /// <summary>
        /// Value member Mercury
        /// </summary>
        Mercury = 2,
        /// <summary>
        /// Value member ZincAir
        /// </summary>
        ZincAir = 3,
        /// <summary>
        /// Value member OtherType
        /// </summary>
        OtherType = 4,
        /// <summary>
        /// Value member User1
        /// </summary>
        User1 = 5,
        /// <summary>
        /// Value member User2
        /// </summary>
        User2 = 6,
        /// <summary>
        /// Value member User3
        /// </summary>
        User3 = 7,
        /// <summary>
        /// Value member Undefined
        /// </summary>
        Undefined = -32767,
    }
    
    /// <summary>
    /// Type declaration for type TBattPill
    /// </summary>
    public enum TBattPill : short {
        /// <summary>
        /// Value member None
        /// </summary>
        None = 1,
        /// <summary>
        /// Value member Battery312
        /// </summary>
        Battery312 = 2,
        /// <summary>
        /// Value member Battery13
        /// </summary>
        Battery13 = 3,
        /// <summary>
        /// Value member Battery230
        /// </summary>
        Battery230 = 4,
        /// <summary>
        /// Value member Battery675
        /// </summary>
        Battery675 = 5,
        /// <summary>
        /// Value member User1
        /// </summary>
        User1 = 6,
        /// <summary>
        /// Value member User2
        /// </summary>
        User2 = 7,
        /// <summary>
        /// Value member User3
        /// </summary>
        User3 = 8,
        /// <summary>
        /// Value member Undefined
        /// </summary>
        Undefined = -32767,
    }
    
    /// <summary>
    /// Type declaration for type TCouplerType
    /// </summary>
    public enum TCouplerType : short {
        /// <summary>
        /// Value member None
        /// </summary>
        None = 1,
        /// <summary>
        /// Value member RealEar
        /// </summary>
        RealEar = 2,
        /// <summary>
        /// Value member Coupler711
        /// </summary>
        Coupler711 = 3,
        /// <summary>
        /// Value member Coupler2cc
        /// </summary>
        Coupler2cc = 4,
        /// <summary>
        /// Value member FreiburgerConicalCoupler
        /// </summary>
        FreiburgerConicalCoupler = 5,
        /// <summary>
        /// Value member FreiburgerConicalChildrenCoupler
        /// </summary>
        FreiburgerConicalChildrenCoupler = 6,
        /// <summary>
        /// Value member User1
        /// </summary>
        User1 = 7,
        /// <summary>
        /// Value member User2
        /// </summary>
        User2 = 8,
        /// <summary>
        /// Value member User3
        /// </summary>
        User3 = 9,
        /// <summary>
        /// Value member Undefined
        /// </summary>
        Undefined = -32767,
    }
    
    /// <summary>
    /// Type declaration for type TFittingRule
    /// </summary>
    public enum TFittingRule : short {
        /// <summary>
        /// Value member POGO
        /// </summary>
        POGO = 1,
        /// <summary>
        /// Value member POGOII
        /// </summary>
        POGOII = 2,
        /// <summary>
        /// Value member NAL
        /// </summary>
        NAL = 3,
        /// <summary>
        /// Value member NALProf
        /// </summary>
        NALProf = 4,
        /// <summary>
        /// Value member Berger
        /// </summary>
        Berger = 5,
        /// <summary>
        /// Value member HalfGain
        /// </summary>
        HalfGain = 6,
        /// <summary>
        /// Value member ThirdGain
        /// </summary>
        ThirdGain = 7,
        /// <summary>
        /// Value member DSL
        /// </summary>
        DSL = 8,
        /// <summary>
        /// Value member LIBBY
        /// </summary>
        LIBBY = 9,
        /// <summary>
        /// Value member Byrne
        /// </summary>
        Byrne = 10,
        /// <summary>
        /// Value member CoxMSU
        /// </summary>
        CoxMSU = 11,
        /// <summary>
        /// Value member User1
        /// </summary>
        User1 = 100,
        /// <summary>
        /// Value member User2
        /// </summary>
        User2 = 101,
        /// <summary>
        /// Value member User3
        /// </summary>
        User3 = 102,
        /// <summary>
        /// Value member User4
        /// </summary>
        User4 = 103,
        /// <summary>
        /// Value member User5
        /// </summary>
        User5 = 104,
        /// <summary>
        /// Value member User6
        /// </summary>
        User6 = 105,
        /// <summary>
        /// Value member User7
        /// </summary>
        User7 = 106,
        /// <summary>
        /// Value member User8
        /// </summary>
        User8 = 107,
        /// <summary>
        /// Value member User9
        /// </summary>
        User9 = 108,
        /// <summary>
        /// Value member User10
        /// </summary>
        User10 = 109,
        /// <summary>
        /// Value member Undefined
        /// </summary>
        Undefined = -32767,
    }
    
    /// <summary>
    /// Type declaration for type THIType
    /// </summary>
    public enum THIType : short {
        /// <summary>
        /// Value member ITE
        /// </summary>
        ITE = 1,
        /// <summary>
        /// Value member BTE
        /// </summary>
        BTE = 2,
        /// <summary>
        /// Value member ITC
        /// </summary>
        ITC = 3,
        /// <summary>
        /// Value member MITC
        /// </summary>
        MITC = 4,
        /// <summary>
        /// Value member Body
        /// </summary>
        Body = 5,
        /// <summary>
        /// Value member User1
        /// </summary>
        User1 = 6,
        /// <summary>
        /// Value member User2
        /// </summary>
        User2 = 7,
        /// <summary>
        /// Value member User3
        /// </summary>
        User3 = 8,
        /// <summary>
        /// Value member User4
        /// </summary>
        User4 = 9,
        /// <summary>
        /// Value member User5
        /// </summary>
        User5 = 10,
        /// <summary>
        /// Value member Undefined
        /// </summary>
        Undefined = -32767,
    }
}
