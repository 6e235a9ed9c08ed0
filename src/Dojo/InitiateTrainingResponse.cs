/*
 * Training start response whose data holds the training session and the part's extended data
 * before and after.
 */
using System;

[Serializable]
public class InitiateTrainingResponse {
    public string resultCode;
    public string resultMessage;
    public InitiateTrainingResponseData data;
}

[Serializable]
public class InitiateTrainingResponseData {
    public TrainingSessionObj trainingSession;
    public AxiePartExtDataObj oldAxiePartExtData;
    public AxiePartExtDataObj newAxiePartExtData;
}
