-- Repository map kept in the database (RepositoryMapAccessor): per registered user report
-- (REPO_ID), the definitions registered with it, in order (SUB_NO). EXECUTE_TYPE is the
-- RuntimeExecuteType number, SUB_KIND the RepoKind number.
CREATE TABLE LB_REPOSITORY_MAP (
    PROJECT_ID VARCHAR(50) NOT NULL,
    REPO_ID VARCHAR(100) NOT NULL,
    EXECUTE_TYPE INTEGER NOT NULL,
    SUB_NO INTEGER NOT NULL,
    SUB_ID VARCHAR(100) NOT NULL,
    SUB_KIND INTEGER NOT NULL,
    PRIMARY KEY (PROJECT_ID, REPO_ID, SUB_NO)
);
