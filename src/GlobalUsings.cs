global using NormetiaAnalysis = UnityEngine.Analytics.NormetiaAnalysis;
