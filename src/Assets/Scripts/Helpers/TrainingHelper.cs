// A dojo trainer's grade (0-4 stars) for training a part: the trainer teaches with its part of the same type.
// One star each: that part is above the trained part's level, is of the same class, is the same part (any evo
// stage), and the trainer is of the trained axie's class.
public static class TrainingHelper
{
    public static int GetTrainingGrade(Axie axie, Part part, Axie trainer)
    {
        int grade = 0;
        // Only the trainer's first part of the trained part's type is graded; with none, the grade
        // is 0, class match included.
        foreach (Part trainerPart in trainer.parts)
        {
            if (!trainerPart.type.Equals(part.type))
                continue;

            if (trainerPart.level > part.level)
                grade++;
            if (trainerPart.partBase.partClass == part.partBase.partClass)
                grade++;
            // Compared at stage 1, so different evo stages still match.
            if (SkillDescHelper.GetPartId(trainerPart.id, 1).Equals(SkillDescHelper.GetPartId(part.id, 1)))
                grade++;
            if (trainer.axieBase.axieClass == axie.axieBase.axieClass)
                grade++;
            break;
        }
        return grade;
    }
}
